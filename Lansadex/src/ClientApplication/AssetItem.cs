/*
 * Defines plain data classes that Newtonsoft.Json reads and writes as JSON messages: asset and
 * project selections, subscription results with key/value payloads, marker and in/out point data,
 * search requests, catalog paging and offline-asset restore requests. Each member's JsonProperty
 * attribute fixes its JSON name. A C# member can therefore be renamed without changing the
 * message, but editing an attribute string changes the wire format. Most types only hold values.
 * AdditionalMenuInfo adds a key lookup over its key/value array, and markerInfo has a change event
 * that its own setters never raise.
 */
using System;

namespace Days.ClientApplication
{
  /// <summary>
  /// All four members, including date, stay strings, and nothing in this class parses or validates
  /// them, so format checks fall to whoever reads them.
  /// </summary>
  [Newtonsoft.Json.JsonObject("selectAssetItem")]
  public class selectAssetItem
  {
    [Newtonsoft.Json.JsonProperty("id")]
    public string id { get; set; }
    [Newtonsoft.Json.JsonProperty("path")]
    public string path { get; set; }
    [Newtonsoft.Json.JsonProperty("date")]
    public string date { get; set; }
    [Newtonsoft.Json.JsonProperty("projectId")]
    public string projectId { get; set; }
  }

  [Newtonsoft.Json.JsonObject("selectItem")]
  public class selectItem
  {
    [Newtonsoft.Json.JsonProperty("projectId")]
    public string projectId { get; set; }
    [Newtonsoft.Json.JsonProperty("sequenceId")]
    public string sequenceId { get; set; }
    /// <summary>
    /// nodeType is an int here, while SelectedNodeType carries a JSON field of the same name as a
    /// string, so code moving a value between the two must convert it.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("nodeType")]
    public int nodeType { get; set; }
  }

  [Newtonsoft.Json.JsonObject("SubscribeResult")]
  public class SubscribeResult
  {
    [Newtonsoft.Json.JsonProperty("nextSequence")]
    public string nextSequence { get; set; }
    /// <summary>
    /// One reply carries a batch of messages plus nextSequence; messages stays null when the JSON
    /// omits it, so check for null before iterating.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("messages")]
    public SubscribeMessage[] messages { get; set; }
  }

  [Newtonsoft.Json.JsonObject("SubscribeMessage")]
  public class SubscribeMessage
  {
    [Newtonsoft.Json.JsonProperty("sequence")]
    public string sequence { get; set; }
    [Newtonsoft.Json.JsonProperty("subject")]
    public string subject { get; set; }
    [Newtonsoft.Json.JsonProperty("published")]
    public string published { get; set; }
    /// <summary>
    /// The payload is an ordered array of pairs rather than a dictionary, so repeated keys survive
    /// deserialization and any lookup has to scan the array.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("data")]
    public keyValue[] data { get; set; }
   }

  [Newtonsoft.Json.JsonObject("keyValue")]
  public class keyValue
  {
    [Newtonsoft.Json.JsonProperty("key")]
    public string key { get; set; }
    [Newtonsoft.Json.JsonProperty("value")]
    public string value { get; set; }
  }

  [Newtonsoft.Json.JsonObject("keyValueId")]
  public class keyValueId
  {
    [Newtonsoft.Json.JsonProperty("id")]
    public string id { get; set; }
    [Newtonsoft.Json.JsonProperty("key")]
    public string key { get; set; }
    [Newtonsoft.Json.JsonProperty("value")]
    public string value { get; set; }
  }

  /// <summary>
  /// Both values are unsigned 64-bit, so negative or fractional JSON numbers cannot be stored here.
  /// </summary>
  [Newtonsoft.Json.JsonObject("Range")]
  public class Range
  {
    [Newtonsoft.Json.JsonProperty("inPoint")]
    public UInt64 inPoint { get; set; }
    [Newtonsoft.Json.JsonProperty("duration")]
    public UInt64 duration { get; set; }
  }

  [Newtonsoft.Json.JsonObject("markerInfos")]
  public class markerInfos
  {
    [Newtonsoft.Json.JsonProperty("id")]
    public string id { get; set; }
    [Newtonsoft.Json.JsonProperty("markers")]
    public markerInfo[] markers { get; set; }
    [Newtonsoft.Json.JsonProperty("inOut")]
    public inOutInfo inOut { get; set; }
  }

  /// <summary>
  /// Every member is nullable, so a field absent from the JSON stays null and can be told apart
  /// from an explicit 0 or false.
  /// </summary>
  [Newtonsoft.Json.JsonObject("inOutInfo")]
  public class inOutInfo
  {
    [Newtonsoft.Json.JsonProperty("inPoint")]
    public UInt64? inPoint { get; set; }
    [Newtonsoft.Json.JsonProperty("outPoint")]
    public UInt64? outPoint { get; set; }
    [Newtonsoft.Json.JsonProperty("canChange")]
    public bool? canChange { get; set; }
    [Newtonsoft.Json.JsonProperty("duration")]
    public UInt64? duration { get; set; }
   }

  /// <summary>
  /// The auto-implemented setters do not raise PropertyChanged, so a bound view sees an edit only
  /// when the code making it also calls NotifyChanged with the property's name.
  /// </summary>
  [Newtonsoft.Json.JsonObject("markerInfo")]
  public class markerInfo : System.ComponentModel.INotifyPropertyChanged
  {
    [Newtonsoft.Json.JsonProperty("id")]
    public string id { get; set; }
    [Newtonsoft.Json.JsonProperty("range")]
    public Range range { get; set; }
    [Newtonsoft.Json.JsonProperty("color")]
    public string color { get; set; }
    [Newtonsoft.Json.JsonProperty("comment")]
    public string comment { get; set; }
    /// <summary>
    /// selected, updatedb and original carry JsonProperty names like the data members, so these
    /// flags are written out and read back with the marker.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("selected")]
    public bool selected
    {
      get;
      set;
    }
    [Newtonsoft.Json.JsonProperty("updatedb")]
    public bool updatedb
    {
      get;
      set;
    }
    [Newtonsoft.Json.JsonProperty("original")]
    public bool original
    {
      get;
      set;
    }

    [Newtonsoft.Json.JsonProperty("redFlag")]
    public bool redFlag
    { get; set; }

    [Newtonsoft.Json.JsonProperty("isClip")]
    public bool isClip
    { get; set; }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// With no subscribers this does nothing; otherwise each handler receives this marker as sender
    /// and prop as the changed property name.
    /// </summary>
    public void NotifyChanged(string prop)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
      }
    }
  }

  [Newtonsoft.Json.JsonObject("markerIdChange")]
  public class markerIdChange
  {
    [Newtonsoft.Json.JsonProperty("id")]
    public string id { get; set; }
    [Newtonsoft.Json.JsonProperty("newId")]
    public string newId { get; set; }
   }

  /// <summary>
  /// query and groupBy are public fields of raw JObject and JArray type, so whatever JSON the
  /// caller builds passes through unchanged, and their attributes keep them in the message even
  /// though they are fields.
  /// </summary>
  [Newtonsoft.Json.JsonObject("Search")]
  public class Search
  {
    [Newtonsoft.Json.JsonProperty("query")]
    public Newtonsoft.Json.Linq.JObject query;
    [Newtonsoft.Json.JsonProperty("groupBy")]
    public Newtonsoft.Json.Linq.JArray groupBy;

    [Newtonsoft.Json.JsonProperty("startAt")]
    public UInt64 startAt { get; set; }
    [Newtonsoft.Json.JsonProperty("maxResults")]
    public UInt64 maxResults { get; set; }
   }

  /// <summary>
  /// These two JSON names start with a capital letter, unlike most names in this file, and are
  /// written out exactly as given.
  /// </summary>
  [Newtonsoft.Json.JsonObject("OpenEDIUSInfo")]
  public class OpenEDIUSInfo
  {
    [Newtonsoft.Json.JsonProperty("ProjectPath")]
    public string ProjectPath { get; set; }
    [Newtonsoft.Json.JsonProperty("ProjectId")]
    public string ProjectId { get; set; }
  }

  [Newtonsoft.Json.JsonObject("AssetIds")]
  public class AssetIds
  {
    [Newtonsoft.Json.JsonProperty("ids")]
    public AssetId[] ids { get; set; }
  }

  [Newtonsoft.Json.JsonObject("AssetId")]
  public class AssetId
  {
    [Newtonsoft.Json.JsonProperty("id")]
    public string id { get; set; }
  }

  [Newtonsoft.Json.JsonObject("SelectedNodeType")]
  public class SelectedNodeType
  {
    [Newtonsoft.Json.JsonProperty("id")]
    public string id { get; set; }
    [Newtonsoft.Json.JsonProperty("nodeType")]
    public string nodeType { get; set; }
    [Newtonsoft.Json.JsonProperty("projectFrameRate")]
    public EdiusHubCli.AssetStore.Fraction projectFrameRate { get; set; }
    /// <summary>
    /// projectDropFrame is nullable, so a missing flag stays null instead of reading as false.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("projectDropFrame")]
    public bool? projectDropFrame { get; set; }
  }

  /// <summary>
  /// Carries the same frame-rate pair as SelectedNodeType plus type and projectId; its nullable
  /// drop-frame flag likewise stays null when omitted.
  /// </summary>
  [Newtonsoft.Json.JsonObject("ProepertyID")]
  public class ProepertyID
  {
    [Newtonsoft.Json.JsonProperty("id")]
    public string id { get; set; }
    [Newtonsoft.Json.JsonProperty("type")]
    public string type { get; set; }
    [Newtonsoft.Json.JsonProperty("projectId")]
    public string projectId { get; set; }
    [Newtonsoft.Json.JsonProperty("projectFrameRate")]
    public EdiusHubCli.AssetStore.Fraction projectFrameRate { get; set; }
    [Newtonsoft.Json.JsonProperty("projectDropFrame")]
    public bool? projectDropFrame { get; set; }
   }

  /// <summary>
  /// ids is a single string, not an array as in AssetIds, so any splitting into separate ids
  /// happens outside this class.
  /// </summary>
  [Newtonsoft.Json.JsonObject("SelectedMultiAssets")]
  public class SelectedMultiAssets
  {
    [Newtonsoft.Json.JsonProperty("ids")]
    public string ids { get; set; }
    [Newtonsoft.Json.JsonProperty("type")]
    public string type { get; set; }
  }

  /// <summary>
  /// C# names are PascalCase while the JSON names stay camelCase through the attributes; the keys
  /// array also feeds the Shellexecute properties below.
  /// </summary>
  [Newtonsoft.Json.JsonObject("AdditionalMenuInfo")]
  public class AdditionalMenuInfo
  {
    #region AdditionalMenuIngo
    [Newtonsoft.Json.JsonProperty("id")]
    public string Id { get; set; }
    [Newtonsoft.Json.JsonProperty("classId")]
    public string ClassId { get; set; }
    [Newtonsoft.Json.JsonProperty("keys")]
    public keyValue[] KeyValues { get; set; }
    [Newtonsoft.Json.JsonProperty("binId")]
    public string BinId { get; set; }
    [Newtonsoft.Json.JsonProperty("projectId")]
    public string ProjectId { get; set; }
    [Newtonsoft.Json.JsonProperty("assetIds")]
    public string[] AssetIds { get; set; }
    [Newtonsoft.Json.JsonProperty("clipIds")]
    public string[] ClipIds { get; set; }
    [Newtonsoft.Json.JsonProperty("filePaths")]
    public string[] FilePaths { get; set; }
    #endregion
    #region keyvalues method
    /// <summary>
    /// Returns the value of the first pair whose key equals key under ordinal, case-sensitive
    /// comparison. It returns string.Empty when key is null or empty, when KeyValues is null, or
    /// when nothing matches, while a matching pair whose value is null yields null. Example: pairs
    /// (a,1) and (a,2) give Value("a") = "1", because the loop breaks at the first hit.
    /// </summary>
    public string Value(string key)
    {
      string value = string.Empty;

      if (!string.IsNullOrEmpty(key) && KeyValues != null)
      {
        foreach (var kv in KeyValues)
        {
          if (kv.key == key)
          {
            value = kv.value;
            break;
          }
        }
      }

      return value;
    }
    #endregion
    #region keyvalues value
    /// <summary>
    /// Each getter rescans KeyValues on every read and stores nothing, so a missing key reads as an
    /// empty string rather than null.
    /// </summary>
    public string ShellexecuteFile { get { return Value("shellexecuteFile"); } } 
    public string ShellexecuteParameters { get { return Value("shellexecuteParameters"); } } 
    public string ShellexecuteDirectory { get { return Value("shellexecuteDirectory"); } } 
    public string ShellexecuteShowCmd { get { return Value("shellexecuteShowCmd"); } } 
    #endregion
  }

  /// <summary>
  /// A single flag; an absent field deserializes as false.
  /// </summary>
  [Newtonsoft.Json.JsonObject("Features")]
  public class Features
  {
      [Newtonsoft.Json.JsonProperty("restoreOfflineAsset")]
      public bool restoreOfflineAsset { get; set; }
  }
  [Newtonsoft.Json.JsonObject("RestoreOfflineAssetsTarget")]
  public class RestoreOfflineAssetsTarget
  {
      [Newtonsoft.Json.JsonProperty("projectIds")]
      public string[] projectIds { get; set; }
      [Newtonsoft.Json.JsonProperty("libraryIds")]
      public string[] libraryIds { get; set; }
  }
  [Newtonsoft.Json.JsonObject("RestoreOfflineAssets")]
  public class RestoreOfflineAssets
  {
      [Newtonsoft.Json.JsonProperty("type")]
      public string type { get; set; }
      [Newtonsoft.Json.JsonProperty("searching")]
      public bool searching { get; set; }
      [Newtonsoft.Json.JsonProperty("targetName")]
      public string targetName { get; set; }
      [Newtonsoft.Json.JsonProperty("assets")]
      public RestoreAsset[] assets { get; set; }
  }

  [Newtonsoft.Json.JsonObject("RestoreAsset")]
  public class RestoreAsset
  {
      [Newtonsoft.Json.JsonProperty("assetId")]
      public string assetId { get; set; }
      [Newtonsoft.Json.JsonProperty("orgPath")]
      public string orgPath { get; set; }
      [Newtonsoft.Json.JsonProperty("targetPath")]
      public string targetPath { get; set; }
      [Newtonsoft.Json.JsonProperty("consistency")]
      public bool consistency { get; set; }
      [Newtonsoft.Json.JsonProperty("restore")]
      public bool restore { get; set; }
      [Newtonsoft.Json.JsonProperty("state")]
      public AssetState state { get; set; }
  }

  [Newtonsoft.Json.JsonObject("RestoreAssetId")]
  public class RestoreAssetId
  {
      [Newtonsoft.Json.JsonProperty("assetId")]
      public string assetId { get; set; }
  }

  /// <summary>
  /// first and rows are nullable ints, so omitting them leaves null, which a reader can tell apart
  /// from 0; CatalogId's JSON name starts with a capital, unlike the other two.
  /// </summary>
  [Newtonsoft.Json.JsonObject("SetCurrentCatalogInfo")]
  public class SetCurrentCatalogInfo
  {
      [Newtonsoft.Json.JsonProperty("CatalogId")]
      public string CatalogId { get; set; }
      [Newtonsoft.Json.JsonProperty("first")]
      public int? first { get; set; }
      [Newtonsoft.Json.JsonProperty("rows")]
      public int? rows { get; set; }
  }
}
