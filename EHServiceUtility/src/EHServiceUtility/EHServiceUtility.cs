namespace EHServiceUtility
{
  /// <summary>
  /// サービス名.
  /// </summary>
  /// <remarks>
  /// 1. サービス名ごとに正しい値を設定しなければならない.
  /// 2. 変更の余地はある.
  /// </remarks>
  public enum ServiceNameEnum
  {
    /// <summary>
    /// Render Service
    /// </summary>
    [StringValue("eh_render._https._tcp")] RenderService = 0,
    /// <summary>
    /// Asset Store
    /// </summary>
    [StringValue("eh_asset._https._tcp")] AssetStore,
    /// <summary>
    /// Config Store
    /// </summary>
    [StringValue("eh_config._https._tcp")] ConfigStore,
    /// <summary>
    /// Message Service
    /// </summary>
    [StringValue("eh_message._https._tcp")] MessageService,
    /// <summary>
    /// Application Host
    /// </summary>
    [StringValue("eh_apphost._https._tcp")] ApplicationHost,
    /// <summary>
    /// Api Gateway
    /// </summary>
    [StringValue("_ehub_local._tcp")] ApiGateway,
    /// <summary>
    /// Api Gateway Server
    /// </summary>
    [StringValue("_ehub_server._tcp")] ApiGatewayServer,
    /// <summary>
    /// Queue Service
    /// </summary>
    [StringValue("eh_queue._https._tcp")] QueueService,
  }

  /// <summary>
  /// Member names and order differ from ServiceNameEnum, so casting between the two enums does not
  /// match services; map by name instead.
  /// </summary>
  public enum serviceDefaultPortEnum
  {
    /// <summary>
    /// Ports run consecutively from 1224 to 1233, one per member, with no duplicates.
    /// </summary>
    RenderService = 1224,
    AssetStore = 1225,
    MessageService = 1226,
    ConfigStore = 1227,
    ApplicationHost = 1228,
    ApiGateway = 1229,
    ApiGatewayExternal = 1230,
    IdentityService = 1231,
    AssetAdminEngine = 1232,
    QueueService = 1233,
  }

  /// <summary>
  /// サービス名.
  /// </summary>
  /// <remarks>
  /// 1. サービス名ごとに正しい値を設定しなければならない.
  /// 2. 変更の余地はある.
  /// </remarks>
  public enum serviceEnum
  {
    /// <summary>
    /// Unknown is 0, so a default or unset value of this enum reads as "Unknown".
    /// </summary>
    [StringValue("Unknown")] Unknown = 0,
    /// <summary>
    /// Numbering starts at 1 and later members follow implicitly, so inserting a member shifts
    /// every value after it.
    /// </summary>
    [StringValue("Render Service")] Render = 1,
    [StringValue("Asset Store")] Asset,
    [StringValue("Message Service")] Message,
    [StringValue("Config Store")] Config,
    [StringValue("Application Host")] Host,
    [StringValue("Identity Service")] Identity,
    [StringValue("Api Gateway")] Gateway,
    [StringValue("Sync Service")] SyncGateway,
    [StringValue("Asset Admin Engine")] AssetAdminEngine,
    [StringValue("Queue Service")] Queue,
    /// <summary>
    /// Has no ProgramData folder and no route; EHServiceUtil gives it the fallback port and an empty URL.
    /// </summary>
    [StringValue("Eds")] Eds,
  }
}
