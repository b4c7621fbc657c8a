using UnityEngine;

public class AlbenorLuaInterface
{
	public AlbenorLuaInterface()
	{
	}
	
	public void Init()
	{
	}

	public void DoString(string luaStr)
	{
	}
	
	public void Release()
	{
	}

	public void SetLuaVar(string name, object var)
	{
	}
	
	public void CallLuaFunction(string methodName, params object[] param)
	{
		CallLuaFunctionInternal(methodName, param);
	}

	public object[] CallLuaFunctionInternal(string methodName, params object[] param)
	{
		return null;
	}

	
	public int CallLuaFunc_int(string funcName, params object[] param)
	{
		// The Lua function is called twice here, once for this log line and once for the parse.
		Debug.Log(CallLuaFunctionInternal(funcName, param)[0].GetType());
		// Parses the text form, so integer results that Lua returns as other numeric types still
		// convert.
		return int.Parse(CallLuaFunctionInternal(funcName, param)[0].ToString());
	}
	
	public float CallLuaFunc_float(string funcName, params object[] param)
	{
		return (float)CallLuaFunc_double(funcName, param);
	}
	
	public double CallLuaFunc_double(string funcName, params object[] param)
	{
		return (double)CallLuaFunctionInternal(funcName, param)[0];
	}
	
	public string CallLuaFun_string(string funcName, params object[] param)
	{
		return (string)CallLuaFunctionInternal(funcName, param)[0];
	}
}
