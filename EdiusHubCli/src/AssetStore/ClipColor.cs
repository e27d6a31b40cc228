using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.Serialization;

namespace EdiusHubCli.AssetStore {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.4.3.0 (Newtonsoft.Json v11.0.0.0)")]
	public enum ClipColor
	{

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Default")]
		Default = 0,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"LightOrange")]
		LightOrange = 1,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"LightYellow")]
		LightYellow = 2,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"LightRed")]
		LightRed = 3,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"LightGreen")]
		LightGreen = 4,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"LightBlue")]
		LightBlue = 5,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"LightPurple")]
		LightPurple = 6,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Gray")]
		Gray = 7,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Orange")]
		Orange = 8,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Yellow")]
		Yellow = 9,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Red")]
		Red = 10,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Green")]
		Green = 11,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Blue")]
		Blue = 12,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Purple")]
		Purple = 13,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Black")]
		Black = 14,

	}
}
