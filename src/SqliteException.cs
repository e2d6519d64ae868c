/*
 * Exception type that carries only a message, for SQLite errors.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;                                         

public class SqliteException : Exception
{
    public SqliteException(string message) : base(message){}
}
