/// <summary>
/// A board cell: q is the column, r the row (0 at the top).
/// </summary>
public class Point {
    public int q;
    public int r;

    public Point(int q, int r) {
        this.q = q;
        this.r = r;
    }
}
