/*
 * Row of query results keyed by column name; its indexer returns null for an absent column instead
 * of throwing.
 */
using System.Collections.Generic;

public class DataRow : Dictionary<string,object>
{
	public DataRow()
	{
	}
	
	public object this[string column]
	{
		
		get {
			if(this.ContainsKey(column)){
				return base[column];
			}
			return null;
		}
		
		set {
			if(this.ContainsKey(column)){
				base[column] = value;
			}else{
				this.Add(column,value);	
			}
		}
	}
}
