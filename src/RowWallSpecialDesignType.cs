/// <summary>
/// The decorative wall styles a row can roll; RowWallSpecialDesign picks one of the first four.
/// </summary>
public enum RowWallSpecialDesignType { PLAIN, PILLARS, ARCH, WINDOWS }
