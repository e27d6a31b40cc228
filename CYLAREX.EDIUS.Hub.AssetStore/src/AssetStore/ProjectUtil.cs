/*
 * Turns a stored project asset and its related timeline, bin and smart-bin assets into the single
 * Project model sent to the client. The small holder classes group one project's repository
 * documents or plain assets so they can be disposed or enumerated together, and ProjectPatchItem
 * pairs one element change with its document and database result. CombineToProject reads the
 * project asset's relations to pick the active timeline and drop structural links, and resolves
 * each bin's parent from its ParentBin relations.
 */
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;
using System.Text.Json;

namespace CYLAREX.EDIUS.Hub.AssetStore {
	internal class ProjectAssetDocSet : IDisposable {
		public DocumentResult<Asset> proj { get; }
		public List<DocumentResult<Asset>> tlseqs { get; }
		public List<DocumentResult<Asset>> bins { get; }
		public List<DocumentResult<Asset>> smartBins { get; }
		public ProjectAssetDocSet(DocumentResult<Asset> proj, List<DocumentResult<Asset>> tlseqs, List<DocumentResult<Asset>> bins, List<DocumentResult<Asset>> smartBins) {
			this.proj = proj; this.tlseqs = tlseqs; this.bins = bins; this.smartBins = smartBins;
		}
		/// <summary>
		/// Null lists and null entries are skipped, so a partly loaded set can still be released.
		/// </summary>
		public void Dispose() {
			proj?.Dispose();
			tlseqs?.ForEach(x => x?.Dispose());
			bins?.ForEach(x => x?.Dispose());
			smartBins?.ForEach(x => x?.Dispose());
		}
		/// <summary>
		/// Yields timelines, then bins, then smart bins; the project document itself is not
		/// included.
		/// </summary>
		public IEnumerable<DocumentResult<Asset>> CombineElements()
			=> tlseqs.Concat(bins).Concat(smartBins);
	}

	internal class ProjectPatchItem : IDisposable {
		public IProjectElement value;
		public DocumentResult<Asset> doc;
		public ChangeOperation ope;
		public Asset former;
		public IDbOperationResult repoResult; // database operation result

		/// <summary>
		/// Falls back to the document's model id when there is no element value or its id is null.
		/// </summary>
		public string Id => value?.id ?? doc.model.id;
		public void Dispose() {
			doc?.Dispose();
		}
	}

	internal class ProjectAssetSet {
		public Asset proj_asset;
		public List<Asset> tlseq_assets = new();
		public List<Asset> bin_assets = new();
		public List<Asset> smartBin_assets = new();
		/// <summary>
		/// Uses the same order as CombineElements, but appends the project asset last.
		/// </summary>
		public IEnumerable<Asset> CombineAssets()
			=> tlseq_assets.Concat(bin_assets).Concat(smartBin_assets).Append(proj_asset);
	}

	public class ProjectUtil : IProjectUtil {
		private ILogger<ProjectUtil> logger;
		private IUriService uriSvc;
		public ProjectUtil(ILogger<ProjectUtil> logger, IUriService uriSvc) {
			this.logger = logger; this.uriSvc = uriSvc;
		}
		/// <summary>
		/// These three relation types link a project to its own parts, so CombineToProject strips
		/// them from the relations the client sees.
		/// </summary>
		public static bool IsProjectRelationType(RelationType? type) {
			return type == RelationType.ProjectBin || type == RelationType.ProjectSmartBin || type == RelationType.TLSequence;
		}
		/// <summary>
		/// Combine a project asset and its relatives into the project entity for the client.
		/// </summary>
		/// <param name="proj_asset">Project data in persistent storage</param>
		/// <param name="tlseq_assets">All timelines of the project asset.</param>
		/// <param name="bin_assets">All bins of the project asset.</param>
		/// <param name="smartBin_assets">All smart bins of the project asset.</param>
		/// <returns>Project model class.</returns>
		public Project CombineToProject(Asset proj_asset, IReadOnlyList<Asset> tlseq_assets, IReadOnlyList<Asset> bin_assets, IReadOnlyList<Asset> smartBin_assets) {
			// Picks the first relation whose "isActive" property is true; its uri becomes
			// activeTlsequenceId, which stays null when no relation is flagged.
			var activeTlseq = proj_asset.relations?.Find(r => r.properties?.TryGetValue("isActive", out var val) == true ? val.GetBoolean() : false);
			var otherRelations = proj_asset.relations?.Where(x => !IsProjectRelationType(x.type)).ToList();
			// A parent is the first ParentBin target that is not the asset itself and is one of
			// this project's bins or smart bins, so a bin pointing at a bin outside the project
			// gets a null parentId.
			Func<Asset, string> getOwner = asset =>
				asset.relations?.Where(x => x.type == RelationType.ParentBin)
					.Select(x => uriSvc.UriToAssetId(x.uri))
					.Where(id => id != asset.id && bin_assets.Concat(smartBin_assets).Any(x => x.id == id))
					.FirstOrDefault();
			var proj = new Project() {
				id = proj_asset.id, rev = proj_asset.rev, created = proj_asset.created, modified = proj_asset.modified,
				owner = proj_asset.owner, activeTlsequenceId = activeTlseq == null ? null : uriSvc.UriToAssetId(activeTlseq.uri),
				metadata = proj_asset.metadata,
				tlsequences = new(tlseq_assets.Count),
				bins = new(bin_assets.Count),
				smartBins = new(smartBin_assets.Count),
				associations = proj_asset.associations, relations = otherRelations, attachments = proj_asset.attachments,
			};
			// Timelines keep all their relations except ParentBin links.
			foreach (var tlseq in tlseq_assets)
				proj.tlsequences.Add(new TLSequence() {
					id = tlseq.id, rev = tlseq.rev, metadata = tlseq.metadata, clips = tlseq.clips, associations = tlseq.associations,
					relations = tlseq.relations?.Where(x => x.type != RelationType.ParentBin).ToList(), attachments = tlseq.attachments,
					created = tlseq.created, modified = tlseq.modified,
				});
			foreach (var bin in bin_assets)
				proj.bins.Add(new Bin() { id = bin.id, rev = bin.rev, parentId = getOwner(bin), metadata = bin.metadata, clips = bin.clips, created = bin.created, modified = bin.modified });
			foreach (var sbin in smartBin_assets) {
				Metadata? metadata = null;
				var props = sbin.metadata?.properties;
				// The search-parameter property moves out of metadata into the search field:
				// properties [param, label] give metadata [label], while [param] alone leaves
				// metadata null.
				var searchParamProp = props?.Find(x => x.key == Asset.SmartBinParameterKey);
				if (searchParamProp != null) {
					props = props.Where(x => x != searchParamProp).ToList();
				}
				if (props?.Count > 0) {
					metadata = new() { properties = new(props) };
				}
				proj.smartBins.Add(new SmartBin() { id = sbin.id, rev = sbin.rev, parentId = getOwner(sbin), metadata = metadata, search = searchParamProp?.value?.JsonElementTo<ClipSearchRequest>(), created = sbin.created, modified = sbin.modified });
			}
			return proj;
		}
	}
}
