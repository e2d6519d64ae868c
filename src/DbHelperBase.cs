/*
 * Builds typed objects from DataRow results by reflection, filling each public property from the
 * column with the same name. The generic and class-name overloads create the instance and pass it
 * to the shared filling routine.
 */
using System;

using System.Reflection;
using UnityEngine;

/// <summary>
/// データベースの基礎クラス
/// </summary>
public class DbHelperBase {

	
	public static T CastType<T>( DataRow dr )
	{
		Type t = typeof(T);

		
		object item = Activator.CreateInstance(t);
		return (T)DbHelperBase.CastType(dr, item);
	}
	
	public static object CastType(DataRow dr,string className)
	{
		object item = System.Reflection.Assembly.GetExecutingAssembly().CreateInstance(className);
		
		return DbHelperBase.CastType(dr, item);
	}
	/// <summary>
	/// Dataのジェネリック化
	/// </summary>
	/// <param name="dr">Dr.</param>
	/// <param name="item">Item.</param>
	public static object CastType(DataRow dr, object item)
	{
		
		PropertyInfo[] ps = item.GetType().GetProperties();
		foreach (PropertyInfo p in ps){
			
			try {
				
				// A missing or null column leaves the property at its default, because the row
				// indexer returns null.
				if (dr[p.Name] != null){
					if (p.PropertyType == typeof(string)) {
						
						item.GetType().GetProperty(p.Name).SetValue(item, (string)dr[p.Name], null);
					}else  if (p.PropertyType == typeof(int)) {
						// This unboxes directly, so the value must already be a boxed int; any
						// other type throws and is logged by the catch.
						item.GetType().GetProperty(p.Name).SetValue(item, (int)dr[p.Name], null);
					}else if(p.PropertyType == typeof(float)){
						item.GetType().GetProperty(p.Name).SetValue(item, (float.Parse(dr[p.Name].ToString())), null);
					}else if(p.PropertyType == typeof(bool)){
						bool bol = false;
						// Only a value whose text is exactly "1" sets true.
						if(dr[p.Name] != null && dr[p.Name].ToString() == "1")bol = true;
						item.GetType().GetProperty(p.Name).SetValue(item, bol, null);	
					}
				}
			}
			catch {
				PropertyInfo[] props = item.GetType().GetProperties();
				string err = string.Empty;
				foreach (PropertyInfo t in props){
					err += t.Name;
					err += ",";
				}
				Debug.Log("ERROR!"+ p.Name+" not in " + err);
			}		
		}
		return item;
	}

}
