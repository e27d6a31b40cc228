/// <summary>
/// Buffer access levels; zero, the default value, means read-only access.
/// </summary>
public enum CtsBufferAccessType {
  CtsBufferAccessType_ReadOnly = 0,
  CtsBufferAccessType_ReadWrite = 1
}
