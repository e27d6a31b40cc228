/// <summary>
/// Restore outcome codes numbered 1 to 8; an uninitialized AssetState is 0, which names no member.
/// </summary>
public enum AssetState {
  AssetState_RestorePathIsEmpty = 1,
  AssetState_CannotOpenWithImporter = 2,
  AssetState_NotCompleteryEqualAndAlreadyExist = 3,
  AssetState_NotCompleteryEqual = 4,
  AssetState_CompleteryEqualAndAlreadyExist = 5,
  AssetState_CompleteryEqual = 6,
  AssetState_RestoreSucceeded = 7,
  AssetState_RestoreFailed = 8
}
