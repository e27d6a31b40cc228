/*
 * Probes an FTP server by trying four connection modes in a fixed order. Check returns the index
 * of the first mode whose directory listing succeeds, -2 if cancelled between attempts, and -1 if
 * every mode fails. The static cancel flag is shared by Check and CheckChancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BrareNor
{
	public class CheckFtpService
	{
		/// <summary>
		/// Each entry is (UsePassive, EnableSsl), and Check returns an index into this list. For
		/// example, a return of 1 means active mode with SSL, and 3 means active mode without SSL.
		/// </summary>
		public static List<Tuple<bool, bool>> mode = new List<Tuple<bool, bool>>() { 
			new Tuple<bool, bool>(true, true), 
			new Tuple<bool, bool>(false, true),
			new Tuple<bool, bool>(true, false),
			new Tuple<bool, bool>(false, false)		
		};
		static BindIPEndPoint bb;

		static bool OnRemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			// A certificate is accepted only when there are no policy errors. Because it is
			// installed on ServicePointManager, it applies process-wide.
			return sslPolicyErrors == SslPolicyErrors.None;
		}

		private static bool bCnacel = false;

		public static int Check(string host, string user, string pass, out string ErrorString)
		{
			// Clears any earlier cancel so that it does not abort this run.
			bCnacel = false;
			ErrorString = string.Empty;

			for (int i = 0; i < 4; i++)
			{
				if (bCnacel)
				{
					return -2;
				}

				try
				{
				FtpWebRequest request = (FtpWebRequest)WebRequest.Create(host);
				// Binds the local end to the wildcard address of the remote's family, and port 0
				// lets the OS choose.
				request.ServicePoint.BindIPEndPointDelegate = new BindIPEndPoint((_servicePoint, _remoteEndPoint, retryCount) =>
				{
					if (_remoteEndPoint.AddressFamily == AddressFamily.InterNetworkV6)
						return new IPEndPoint(IPAddress.IPv6Any, 0);
					return new IPEndPoint(IPAddress.Any, 0);
				});
				request.Method = WebRequestMethods.Ftp.UploadFile;
				request.Credentials = new NetworkCredential(user, pass);
				// The listing request is the probe, because it needs both a login and a data
				// connection.
				request.Method = WebRequestMethods.Ftp.ListDirectory;

				request.UsePassive = mode[i].Item1;
				request.EnableSsl = mode[i].Item2;//use ssl sec
				request.KeepAlive = false;
				request.Timeout = 3000;

				if (mode[i].Item2)
				{
					ServicePointManager.ServerCertificateValidationCallback = OnRemoteCertificateValidationCallback;
				}

				FtpWebResponse response = null;
				StreamReader rs = null ;

				try
				{
					response = (FtpWebResponse)request.GetResponse();
					rs = new System.IO.StreamReader(response.GetResponseStream());
				}
				finally
				{
					if(response != null)
						response.Close();
					if(rs != null)
						rs.Close();
				}

				ErrorString = string.Empty;
				// Success returns the mode index.
				return i;

				}
				catch (WebException e)
				{
					FtpWebResponse response = e.Response as FtpWebResponse;
					if (response == null)
					{
						ErrorString = e.Status.ToString();
						continue;
					}
					int http_status = (int)response.StatusCode;
					// Only status codes outside 100–300 replace the error text. Otherwise the
					// previous attempt's text is kept.
					if(http_status > 300 || http_status < 100)
						ErrorString = response.StatusDescription;//301 Moved permanently 302 Moved temporarily  非ftp协议响应码 ; 

					// A zero code falls back to the WebException status name.
					if ((int)response.StatusCode == 0)
						ErrorString = e.Status.ToString();

					continue;
				}
				catch (Exception er)
				{
					// Other exceptions move on to the next mode and leave ErrorString unchanged.
					continue;
				}
			}

			return -1;
		}

		public static void CheckChancel()
		{
			bCnacel = true;
		}

		static object lc = new object();
	}

}
