/*
 * Runs a module whose id, name, UI registration, custom commands and startup all live in a Lua
 * script given through SetLua.
 */
using UnityEngine;
using Albenor;

public class AlbenorLuaModule : AAlbenorModuleBase
{

	private AlbenorLuaInterface mLuaInterface;

	public override void Startup (object param)
	{
		base.Startup(param);
		// The base runs RegistUIs in the script before the script's Startup function is called.
		this.mLuaInterface.CallLuaFunction("Startup", param);
	}
	
	public override void ProcessCustomCommand (int operation, object param)
	{
		this.mLuaInterface.CallLuaFunction("ProcessCustomCommand", operation, param);
	}

	protected override void RegistUIs ()
	{
		this.mLuaInterface.CallLuaFunction("RegistUIs");
	}
	
	public override void RegistUI (UIRegisttryData regist)
	{
		base.RegistUI(regist);
	}

	override public int ModuleID
	{
		get
		{
			// Each read calls into the script, so SetLua must have run first.
			return this.mLuaInterface.CallLuaFunc_int("GetModuleID");
		}
	}

	override public string ModuleName
	{
		get
		{
			return this.mLuaInterface.CallLuaFun_string("GetModuleName");
		}
	}

	public void SetLua(string script)
	{
		// Any earlier script interface is released before the new one is created, so only one is
		// held.
		ReleaseLua();
		mLuaInterface = new AlbenorLuaInterface();
		mLuaInterface.Init();
		mLuaInterface.DoString(script);
		mLuaInterface.CallLuaFunction("SetLuaModule",this);
	}
	
	protected void ReleaseLua()
	{
		if (mLuaInterface != null)
		{
			mLuaInterface.Release();
			mLuaInterface = null;
		}
	}

	public override void Terminate (object param)
	{
		// Released after base.Terminate, which reads ModuleID through Lua.
		base.Terminate(param);
		ReleaseLua();
	}
	
	public void LuaTest()
	{
		Debug.Log("LuaTest");
	}
}
