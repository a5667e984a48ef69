/*
 * Holds one fixed snapshot of twelve values. The constructor sets every field once, the getters
 * return them unchanged, and ToString formats them as a labelled block with one value per line.
 * Nothing changes an instance after it is built.
 */
namespace ZenroNor {

  public sealed class DebugCoordinate {

    private readonly bool penDown;
    private readonly bool dataSource;
    private readonly int offset;
    private readonly int xMax;
    private readonly int xMin;
    private readonly int yMax;
    private readonly int yMin;
    private readonly int xErrCor;
    private readonly int yErrCor;
    private readonly int xMapped;
    private readonly int yMapped;
    private readonly int region;

    /// <summary>
    /// Each maximum comes before its minimum (xMax, xMin, yMax, yMin), the reverse of
    /// CoordinateRange's constructor order. All four are int, so a call with swapped bounds still
    /// compiles and silently exchanges them.
    /// </summary>
    public DebugCoordinate(bool penDown, bool dataSource, int offset,
                           int xMax, int xMin, int yMax, int yMin,
                           int xErrCor, int yErrCor,
                           int xMapped, int yMapped, int region) {

      this.penDown    = penDown;
      this.dataSource = dataSource;
      this.offset     = offset;
      this.xMax       = xMax;
      this.xMin       = xMin;
      this.yMax       = yMax;
      this.yMin       = yMin;
      this.xErrCor    = xErrCor;
      this.yErrCor    = yErrCor;
      this.xMapped    = xMapped;
      this.yMapped    = yMapped;
      this.region     = region;
    }

    public override string ToString() {
      var builder = new System.Text.StringBuilder();
      // Labels are left-padded so every colon lines up in one column, as "       xMax: " under "
      // penDown: ". Each line ends with "\n" rather than the platform newline.
      builder.Append("DebugCoordinate:\n");
      // Append(bool) writes the booleans as "True" or "False".
      builder.Append("    penDown: ").Append(penDown).Append("\n");
      builder.Append(" dataSource: ").Append(dataSource).Append("\n");
      builder.Append("     offset: ").Append(offset).Append("\n");
      builder.Append("       xMax: ").Append(xMax).Append("\n");
      builder.Append("       xMin: ").Append(xMin).Append("\n");
      builder.Append("       yMax: ").Append(yMax).Append("\n");
      builder.Append("       yMin: ").Append(yMin).Append("\n");
      builder.Append("    xErrCor: ").Append(xErrCor).Append("\n");
      builder.Append("    yErrCor: ").Append(yErrCor).Append("\n");
      builder.Append("    xMapped: ").Append(xMapped).Append("\n");
      builder.Append("    yMapped: ").Append(yMapped).Append("\n");
      builder.Append("     region: ").Append(region).Append("\n");
      return builder.ToString();
    }

    public bool IsPenDown() {
      return penDown;
    }

    public bool IsDataSource() {
      return dataSource;
    }

    public int GetOffset() {
      return offset;
    }

    public int GetXMax() {
      return xMax;
    }

    public int GetXMin() {
      return xMin;
    }

    public int GetYMax() {
      return yMax;
    }

    public int GetYMin() {
      return yMin;
    }

    public int GetXErrCor() {
      return xErrCor;
    }

    public int GetYErrCor() {
      return yErrCor;
    }

    public int GetXMapped() {
      return xMapped;
    }

    public int GetYMapped() {
      return yMapped;
    }

    public int GetRegion() {
      return region;
    }
  }

}
