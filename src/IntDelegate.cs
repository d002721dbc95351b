namespace KJ
{
	public delegate void IntDelegate(int value);
}
