// A cell of the field, or an offset in a block; new Point(-1, -1) marks "not on the field".
public struct Point
{
	public int x;
	public int y;

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static bool operator ==(Point a, Point b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Point a, Point b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return obj is Point && (Point)obj == this;
	}

	public override int GetHashCode()
	{
		return x * 397 ^ y;
	}
}
