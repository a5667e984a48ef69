namespace ZenroNor {

  /// <summary>
  /// Holds the integer bounds of the box that raw pen positions are scaled into; the bounds are
  /// stored as given and never checked.
  /// </summary>
  public class CoordinateRange {

    private int xMin;
    private int xMax;
    private int yMin;
    private int yMax;

    public CoordinateRange(int xMin, int xMax, int yMin, int yMax) {
      this.xMin = xMin;
      this.xMax = xMax;
      this.yMin = yMin;
      this.yMax = yMax;
    }

    /*
     * For a given coordinate, take its native x, y coordinates
     * and convert it into the normalized values of the range
     * coordinates. Update the internal state of the coordinate.
     */
    public void RangeCoordinate(AdjustedCoordinate c) {
      // The cast to double keeps the fraction; integer division would collapse it to 0 or 1. With
      // xMin 100 and xMax 300, x 150 gives 50/200 = 0.25.
      double x = (double)(c.GetX() - GetXMin()) /
        (GetXMax() - GetXMin());
      // When yMax equals yMin the divisor is zero, and double division yields infinity or NaN
      // instead of throwing.
      double y = (double)(c.GetY() - GetYMin()) /
        (GetYMax() - GetYMin());
      c.SetX(x);
      c.SetY(y);
      // The flag records that the values are now fractions of the range, so a second call would
      // scale them again.
      c.SetRangeCorrected(true);
    }

    public override string ToString() {
      var builder = new System.Text.StringBuilder();
      builder.Append("CoordinateRange:\n");
      builder.Append("  xMin: ").Append(xMin).Append("\n");
      builder.Append("  xMax: ").Append(xMax).Append("\n");
      builder.Append("  yMin: ").Append(yMin).Append("\n");
      builder.Append("  yMax: ").Append(yMax).Append("\n");
      return builder.ToString();
    }

    public int GetXMin() {
      return xMin;
    }

    public int GetXMax() {
      return xMax;
    }

    public int GetYMin() {
      return yMin;
    }

    public int GetYMax() {
      return yMax;
    }

  }

}
