/*
 * Holds query results as a list of column names plus rows, and the int indexer reads Rows
 * directly.
 */
using System;
using System.Collections.Generic;

public class DataTable {

	public DataTable(){
		this.Columns = new List<string>();
		this.Rows = new List<DataRow>();
	}

	public List<string>Columns { get; set; }

	public List<DataRow>Rows { get; set; }

	public DataRow this [int row]
	{
		get{ return this.Rows[row]; }
	}

	/// <summary>
	/// Values map to Columns by position, so Columns id, name with values 1, "a" give id=1 and
	/// name="a"; the counts must match.
	/// </summary>
	public void AddRow(object[] values)
	{
		if (values.Length != this.Columns.Count)
			throw new System.IndexOutOfRangeException("The number of values in the row must match the number of column");

		DataRow r = new DataRow();
		for (int index = 0; index < values.Length; index++)
		{
			r[this.Columns[index]] = values[index];
		}

		this.Rows.Add(r);
	}

}
