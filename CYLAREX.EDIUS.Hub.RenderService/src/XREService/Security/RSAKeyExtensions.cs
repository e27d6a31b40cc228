/*
 * Converts RSA keys to and from the RSAKeyValue XML form, in which each key parameter is a Base64
 * element named after its RSAParameters field. _ToXmlString exports the parameters and writes only
 * those present. _FromXmlString reads the same element names back and imports them, so the output
 * of one is accepted by the other.
 */
using System;
using System.Security.Cryptography;
using System.Xml;

namespace XRESErvice.Security
{
    static class RSAKeyExtensions
	{
		public static void _FromXmlString(this RSA rsa, string xmlString)
		{
			RSAParameters parms = new RSAParameters();

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xmlString);

			// The root must be named exactly RSAKeyValue, compared ordinally and case-sensitively;
			// malformed XML has already thrown in LoadXml.
			if (xmlDoc.DocumentElement.Name.Equals("RSAKeyValue"))
			{
				foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
				{
					// Child names match case-sensitively and unknown elements are skipped. Missing
					// or empty elements leave their field null, so a public key needs only Modulus
					// and Exponent.
					switch (node.Name)
					{
						case "Modulus": parms.Modulus = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "Exponent": parms.Exponent = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "P": parms.P = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "Q": parms.Q = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "DP": parms.DP = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "DQ": parms.DQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "InverseQ": parms.InverseQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
						case "D": parms.D = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
					}
				}
			}
			else
			{
				throw new Exception("Invalid XML RSA key.");
			}

			// ImportParameters decides whether the collected set forms a usable key and throws if
			// it does not.
			rsa.ImportParameters(parms);
		}

		public static string _ToXmlString(this RSA rsa, bool includePrivateParameters)
		{
			// With includePrivateParameters false, only Modulus and Exponent are filled, so the
			// XML holds just those two elements.
			RSAParameters parms = rsa.ExportParameters(includePrivateParameters);

			string RSA_xmlPayload = "<RSAKeyValue>";
			if (parms.Modulus != null)
				RSA_xmlPayload += string.Format("<Modulus>{0}</Modulus>", Convert.ToBase64String(parms.Modulus));
			if (parms.Exponent != null)
				RSA_xmlPayload += string.Format("<Exponent>{0}</Exponent>", Convert.ToBase64String(parms.Exponent));
			if (parms.P != null)
				RSA_xmlPayload += string.Format("<P>{0}</P>", Convert.ToBase64String(parms.P));
			if (parms.Q != null)
				RSA_xmlPayload += string.Format("<Q>{0}</Q>", Convert.ToBase64String(parms.Q));
			if (parms.DP != null)
				RSA_xmlPayload += string.Format("<DP>{0}</DP>", Convert.ToBase64String(parms.DP));
			if (parms.DQ != null)
				RSA_xmlPayload += string.Format("<DQ>{0}</DQ>", Convert.ToBase64String(parms.DQ));
			if (parms.InverseQ != null)
				RSA_xmlPayload += string.Format("<InverseQ>{0}</InverseQ>", Convert.ToBase64String(parms.InverseQ));
			if (parms.D != null)
				RSA_xmlPayload += string.Format("<D>{0}</D>", Convert.ToBase64String(parms.D));
			RSA_xmlPayload += "</RSAKeyValue>";
			return RSA_xmlPayload;
		}
	}
}
