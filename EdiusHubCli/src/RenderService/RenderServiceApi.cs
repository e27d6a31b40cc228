using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Runtime.Serialization;

namespace EdiusHubCli.RenderService {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.4.3.0 (Newtonsoft.Json v11.0.0.0)")]
	public enum OperationType
	{

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Add")]
		Add = 0,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Remove")]
		Remove = 1,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Replace")]
		Replace = 2,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Move")]
		Move = 3,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Copy")]
		Copy = 4,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Test")]
		Test = 5,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Invalid")]
		Invalid = 6,

	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "10.4.3.0 (Newtonsoft.Json v11.0.0.0)")]
	public enum State
	{

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Invalid")]
		Invalid = 0,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Waiting")]
		Waiting = 1,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Loading")]
		Loading = 2,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"InProgress")]
		InProgress = 3,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Cancelling")]
		Cancelling = 4,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Finishing")]
		Finishing = 5,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Finished")]
		Finished = 6,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Cancelled")]
		Cancelled = 7,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Error")]
		Error = 8,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Pause")]
		Pause = 9,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Resuming")]
		Resuming = 10,

		[System.Runtime.Serialization.EnumMemberAttribute(Value = @"Pending")]
		Pending = 11,

	}
}
