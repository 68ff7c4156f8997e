namespace Life_Balance
{
	/// <summary>
	/// Summary description for SyncWithSQLiteDelegate.
	/// </summary>
	public delegate void SyncWithSQLiteDelegate(string sqlPath);
}
