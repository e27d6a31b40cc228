namespace XRETranscoderSDK
{
    using System;
    using System.Collections.Generic;
    
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.ComponentModel.DataAnnotations;
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.14.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class Change 
    {
        [Newtonsoft.Json.JsonProperty("changeId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long? ChangeId { get; set; }
    
        /// <summary>
        /// Union of resources
        /// </summary>
        [Newtonsoft.Json.JsonProperty("resource", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ChangeResource? Resource { get; set; }
    
        [Newtonsoft.Json.JsonProperty("event", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ChangeEvent? Event { get; set; }
    
        [Newtonsoft.Json.JsonProperty("dataTime", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? DataTime { get; set; }
    
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Guid? Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("keyPath", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string KeyPath { get; set; }
    
        [Newtonsoft.Json.JsonProperty("value", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Value { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static Change FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Change>(data);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.14.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class Subscription 
    {
    
        [Newtonsoft.Json.JsonProperty("subscriptionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Guid? SubscriptionId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("expiry", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? Expiry { get; set; }
    
        [Newtonsoft.Json.JsonProperty("filters", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<SubscriptionFilter> Filters { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static Subscription FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Subscription>(data);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.14.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SubscriptionFilter 
    {
    
        [Newtonsoft.Json.JsonProperty("resource", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SubscriptionFilterResource? Resource { get; set; }
    
        [Newtonsoft.Json.JsonProperty("event", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SubscriptionFilterEvent? Event { get; set; }
    
        [Newtonsoft.Json.JsonProperty("keyPathPatterns", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<string> KeyPathPatterns { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static SubscriptionFilter FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<SubscriptionFilter>(data);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.14.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum ChangeEvent
    {
    
        [System.Runtime.Serialization.EnumMember(Value = @"Any")]
        Any = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Add")]
        Add = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Remove")]
        Remove = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Update")]
        Update = 3,
    }

    /// <summary>
    /// Union of resources
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.14.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum ChangeResource
    {
    
        [System.Runtime.Serialization.EnumMember(Value = @"Any")]
        Any = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Config")]
        Config = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Job")]
        Job = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"WatchInfo")]
        WatchInfo = 3,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ExportPreset")]
        ExportPreset = 4,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTemplate")]
        ProjectTemplate = 5,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.14.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum JobState
    {
    
        [System.Runtime.Serialization.EnumMember(Value = @"Invalid")]
        Invalid = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Waiting")]
        Waiting = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Loading")]
        Loading = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"InProgress")]
        InProgress = 3,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Cancelling")]
        Cancelling = 4,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Finished")]
        Finished = 5,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Cancelled")]
        Cancelled = 6,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Error")]
        Error = 7,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Pause")]
        Pause = 8,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Stop")]
        Stop = 9,
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.14.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum LogCategory : int {

        [System.Runtime.Serialization.EnumMember(Value = "Invalid")]
        Invalid = 0,

        [System.Runtime.Serialization.EnumMember(Value = "Success")]
        Success = 1,

        [System.Runtime.Serialization.EnumMember(Value = "Warning")]
        Warning = 2,

        [System.Runtime.Serialization.EnumMember(Value = "Error")]
        Error = 3,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.14.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum SubscriptionFilterEvent
    {
    
        [System.Runtime.Serialization.EnumMember(Value = @"Any")]
        Any = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Add")]
        Add = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Remove")]
        Remove = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Update")]
        Update = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.14.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public enum SubscriptionFilterResource
    {
    
        [System.Runtime.Serialization.EnumMember(Value = @"Any")]
        Any = 0,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Config")]
        Config = 1,
    
        [System.Runtime.Serialization.EnumMember(Value = @"Job")]
        Job = 2,
    
        [System.Runtime.Serialization.EnumMember(Value = @"WatchInfo")]
        WatchInfo = 3,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ExportPreset")]
        ExportPreset = 4,
    
        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTemplate")]
        ProjectTemplate = 5,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.14.1.0 (Newtonsoft.Json v11.0.0.0)")]
    public class WatchInfo 
    {
    
        [Newtonsoft.Json.JsonProperty("watchInfoId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Guid? WatchInfoId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("watchInfoName", Required = Newtonsoft.Json.Required.AllowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string WatchInfoName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("enabled", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Enabled { get; set; }
    
        [Newtonsoft.Json.JsonProperty("watchFolder", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public XRETranscoderSDK.Source WatchFolder { get; set; }
    
        [Newtonsoft.Json.JsonProperty("outputFolder", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public XRETranscoderSDK.Destination OutputFolder { get; set; }
    
        [Newtonsoft.Json.JsonProperty("watchSubFolders", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? WatchSubFolders { get; set; }
    
        [Newtonsoft.Json.JsonProperty("duplicateHierarchy", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? DuplicateHierarchy { get; set; }
    
        [Newtonsoft.Json.JsonProperty("onlyGrowing", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? OnlyGrowing { get; set; }
    
        [Newtonsoft.Json.JsonProperty("exportInfo", Required = Newtonsoft.Json.Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public XRETranscoderSDK.ExportInfo ExportInfo { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    
        public static WatchInfo FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<WatchInfo>(data);
        }
    }
}
