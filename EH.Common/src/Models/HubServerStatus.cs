// Written without nullable context: absent patch members stay null (not required by model binding).
#nullable disable
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CYLAREX.EDIUS.Hub.Models
{
    /// <summary>
    /// Server Status object.
    /// </summary>
    public class HubServerStatus : IDeepCloneable<HubServerStatus>
    {
        // allow versions of this class to deepclone
		protected static T _DeepClone<T>(HubServerStatus v) where T : HubServerStatus, new()
		{
			// Creates T through its parameterless constructor, so T's own property initializers
			// run first, and then every base member is overwritten from v. Members that only T
			// declares keep T's defaults. For example, Create yields a response whose digest,
			// hostName, uptime and systemUptime are null.
			T r = new T();
			r.dnsRegisterServiceEnabled = v.dnsRegisterServiceEnabled;
			r.uriConflictResolverEnabled = v.uriConflictResolverEnabled;
			r.syncLicenseRetrieved = v.syncLicenseRetrieved;
			r.syncToLocalEnabled = v.syncToLocalEnabled;
			r.syncToPrimaryEnabled = v.syncToPrimaryEnabled;
			// Strings are immutable, so sharing them with v is enough, and the bool? and int?
			// members are plain value copies.
			r.nlbNodeStatus = v.nlbNodeStatus;
			r.primaryServerId = v.primaryServerId;
			r.healthCheckInterval = v.healthCheckInterval;
			// The null-conditional calls let a null nested object in v stay null in r, replacing
			// the fresh instance T's initializer made. A non-null nested object is copied by its
			// own DeepClone, so r gets its own container for each one.
			r.floatingLicenseServer = v.floatingLicenseServer?.DeepClone();
			r.syncGateway = v.syncGateway?.DeepClone();
			r.couchbaseServer = v.couchbaseServer?.DeepClone();
			r.localServices = v.localServices?.DeepClone();
			return r;
		}

		/// <summary>
		/// This is not virtual, so calling it on a HubServerStatusResponse returns a plain
		/// HubServerStatus holding only the base members.
		/// </summary>
		public HubServerStatus DeepClone() => _DeepClone<HubServerStatus>(this); 
		
        public bool? dnsRegisterServiceEnabled { get; set; }

        public bool? uriConflictResolverEnabled { get; set; }

        public bool? syncLicenseRetrieved { get; set; }

        public bool? syncToLocalEnabled { get; set; }

        public bool? syncToPrimaryEnabled { get; set; }

        public string nlbNodeStatus { get; set; }

        public string primaryServerId { get; set; }

        public int? healthCheckInterval { get; set; }

        /// <summary>
        /// Nested members start as empty instances so a new status can be filled in without null
        /// checks. A clone of a status whose member is null keeps that member null.
        /// </summary>
        public FloatingLicenseServer floatingLicenseServer { get; set; } = new FloatingLicenseServer();

        public SyncGateway syncGateway { get; set; } = new SyncGateway();

        public CouchbaseServer couchbaseServer { get; set; } = new CouchbaseServer();

        public LocalServices localServices { get; set; } = new LocalServices();

        public class FloatingLicenseServer : IDeepCloneable<FloatingLicenseServer>
        {
			/// <summary>
			/// The timed values are assigned directly, while licenses goes through DeepClone and
			/// stays null when the source is null.
			/// </summary>
			public FloatingLicenseServer DeepClone() => new FloatingLicenseServer
			{
				address = address,
				availableWeb = availableWeb,
				available = available,
				licenses = licenses?.DeepClone()
			};

			public string address { get; set; }

            public HubTimedValue<bool?> availableWeb { get; set; }

            public HubTimedValue<bool?> available { get; set; }

            public List<string> licenses { get; set; }
        }

		public class SyncGateway : IDeepCloneable<SyncGateway>
		{
			public SyncGateway DeepClone() => new SyncGateway
			{
				address = address,
				available = available
			};

			public string address { get; set; }

            public HubTimedValue<bool?> available { get; set; }
		}

		public class CouchbaseServer : IDeepCloneable<CouchbaseServer>
		{
			public CouchbaseServer DeepClone() => new CouchbaseServer
			{
				assetStore = assetStore?.DeepClone(),
				configStore = configStore?.DeepClone(),
				identityService = identityService?.DeepClone(),
				renderService = renderService?.DeepClone()
			};

			/// <summary>
			/// Inside HubServerStatus, the name SyncRemote binds to the nested type below, not to
			/// the model of the same name in the enclosing namespace.
			/// </summary>
			public SyncRemote assetStore { get; set; } = new SyncRemote();

            public SyncRemote configStore { get; set; } = new SyncRemote();

            public SyncRemote identityService { get; set; } = new SyncRemote();

			public SyncRemote renderService { get; set; } = new SyncRemote();
		}

		public class SyncRemote : IDeepCloneable<SyncRemote>
		{
			public SyncRemote DeepClone() => new SyncRemote
			{
				bucket = bucket,
				available = available,
				schemaVersion = schemaVersion
			};

			public string bucket { get; set; }

            public HubTimedValue<bool?> available { get; set; }

            public string schemaVersion { get; set; }
		}

		public class LocalServices : IDeepCloneable<LocalServices>
		{
			/// <summary>
			/// Each member is cloned with the DeepClone of its declared type. The four
			/// SyncableService members keep their sync values, while the six Service members copy
			/// only url and available.
			/// </summary>
			public LocalServices DeepClone() => new LocalServices
			{
				assetStore = assetStore?.DeepClone(),
				configStore = configStore?.DeepClone(),
				identityService = identityService?.DeepClone(),
				renderService = renderService?.DeepClone(),
				apiGateway = apiGateway?.DeepClone(),
				applicationHost = applicationHost?.DeepClone(),
				messageService = messageService?.DeepClone(),
				queueService = queueService?.DeepClone(),
				assetAdminEngine = assetAdminEngine?.DeepClone(),
				syncService = syncService?.DeepClone()
			};

			/// <summary>
			/// These are typed as SyncableService so the hiding DeepClone is picked at compile
			/// time. If they were typed as Service, cloning would drop syncActive and
			/// syncToPrimaryActive.
			/// </summary>
			public SyncableService assetStore { get; set; } = new SyncableService();

            public SyncableService configStore { get; set; } = new SyncableService();

            public SyncableService identityService { get; set; } = new SyncableService();

            public SyncableService renderService { get; set; } = new SyncableService();

            public Service apiGateway { get; set; } = new Service();

            public Service applicationHost { get; set; } = new Service();

            public Service messageService { get; set; } = new Service();

            public Service queueService { get; set; } = new Service();

            public Service assetAdminEngine { get; set; } = new Service();

            public Service syncService { get; set; } = new Service();
		}

		public class Service : IDeepCloneable<Service>
		{
			/// <summary>
			/// Builds a T with url and available set, and any other members of T keep their
			/// defaults. SyncableService writes its own initializer instead of calling this.
			/// </summary>
			protected T _DeepClone<T>() where T : Service, new() => new T
			{
				url = url,
				available = available
			};

			public Service DeepClone() => _DeepClone<Service>();

            public string url { get; set; }

            public HubTimedValue<bool?> available { get; set; }
        }

        public class SyncableService : Service, IDeepCloneable<SyncableService>
        {
			/// <summary>
			/// This hides Service.DeepClone rather than overriding it. A call through a
			/// Service-typed reference returns a plain Service without the two sync values.
			/// </summary>
			public new SyncableService DeepClone() => new SyncableService
			{
				url = url,
				available = available,
				syncActive = syncActive,
				syncToPrimaryActive = syncToPrimaryActive
			};

			public HubTimedValue<bool?> syncActive { get; set; }

            public HubTimedValue<bool?> syncToPrimaryActive { get; set; }
        }
    }

    /// <summary>
    /// Status
    /// </summary>
    public class HubServerStatusResponse : HubServerStatus
	{
		/// <summary>
		/// Only exists when errors are found
		/// </summary>
		public string digest { get; set; }

        public string hostName { get; set; }

        public long? uptime { get; set; }

        public long? systemUptime { get; set; }

        /// <summary>
        /// Constructs the Response as a deep clone of the object passed in
        /// </summary>
		public static HubServerStatusResponse Create(HubServerStatus stat)
			=> _DeepClone<HubServerStatusResponse>(stat);
    }

    /// <summary>
    /// Server Status object patch doc.
    /// </summary>
    public class HubServerStatusPatch
    {
		/// <summary>
		/// An absent JSON property leaves the default JsonElement, whose ValueKind is Undefined,
		/// while an explicit null gives ValueKind Null. Keeping raw JSON lets those two cases stay
		/// distinguishable.
		/// </summary>
		public JsonElement dnsRegisterServiceEnabled { get; set; }

		public JsonElement uriConflictResolverEnabled { get; set; }

		public JsonElement syncLicenseRetrieved { get; set; }

		public JsonElement syncToLocalEnabled { get; set; }

		public JsonElement syncToPrimaryEnabled { get; set; }

		public JsonElement nlbNodeStatus { get; set; }

		/// <summary>
		/// Nested patch objects stay null when the body omits them, as the nullable note at the top
		/// describes.
		/// </summary>
		public FloatingLicenseServerPatch floatingLicenseServer { get; set; }

		public LocalServicesPatch localServices { get; set; }
		
		public class FloatingLicenseServerPatch
		{
			public HubTimedValuePatch available { get; set; }

			/// <summary>
			/// The list is kept as raw JSON so its absence and an explicit null can be told apart,
			/// the same as the scalar members.
			/// </summary>
			public JsonElement licenses { get; set; }
		}

		/// <summary>
		/// This covers five of the ten local services, so the rest cannot be patched through this
		/// type.
		/// </summary>
		public class LocalServicesPatch
		{
			public ServicePatch assetStore { get; set; }

			public ServicePatch configStore { get; set; }

			public ServicePatch identityService { get; set; }

			public ServicePatch renderService { get; set; }

			public ServicePatch syncService { get; set; }
		}

		/// <summary>
		/// Each value is null when the patch omits it.
		/// </summary>
		public class ServicePatch
		{
			public HubTimedValuePatch available { get; set; }

			public HubTimedValuePatch syncActive { get; set; }

			public HubTimedValuePatch syncToPrimaryActive { get; set; }
		}
	}
}
