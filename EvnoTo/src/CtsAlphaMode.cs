/// <summary>
/// Alpha handling modes; None is 0, so default(CtsAlphaMode) selects it.
/// </summary>
public enum CtsAlphaMode {
  CtsAlphaModeNone = 0,
  CtsAlphaModeStraight = 1,
  CtsAlphaModePremultiply = 2,
  CtsAlphaModeWhiteMatte = 3
}
