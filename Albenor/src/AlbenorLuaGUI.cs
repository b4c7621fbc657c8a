/*
 * Drives a screen from a Lua script, forwarding lifecycle calls, the layer and the displayer to
 * functions in that script. The script is a TextAsset loaded from the module's bundle during
 * ManualAssembleUI, which OnCreate calls after SetModule, so script-backed members work only after
 * that step.
 */
using UnityEngine;

public class AlbenorLuaGUI : AAlbenorUIBase
{
	private AlbenorLuaInterface mLuaInterface;

	public override void OnStart (object param = null)
	{
		if (param == null)
		{
			CallLuaFunction("OnStart");
		}
		else
		{
			CallLuaFunction("OnStart",param);
		}
	}

	public override void OnOpenBegin ()
	{
		CallLuaFunction("OnOpenBegin");
	}

	public override void OnStop (object param = null)
	{
		// The param is not passed to the script.
		CallLuaFunction("OnStop");
	}

	protected override void ManualAssembleUI ()
	{
		// Strips the "(Clone)" suffix that Instantiate adds, so an instance named
		// "ShopPanel(Clone)" loads "ShopPanelScript"; the name must contain that suffix.
		var obj = base.LoadObject(this.name.Remove(this.name.IndexOf("(Clone)"),"(Clone)".Length) + "Script");
		var script = base.LoadObject(this.name.Remove(this.name.IndexOf("(Clone)"),"(Clone)".Length) + "Script") as TextAsset;
		mLuaInterface = new AlbenorLuaInterface();
		mLuaInterface.Init();
		mLuaInterface.DoString(script.text);
		
		// Hands the owning module to the script once the script has run.
		CallLuaFunction("setModule", this._module);
	}

	override public string DefaultLayer
	{
		get
		{
			return CallLuaFun_string("GetLayer");
		}
	}

	/// <summary>
	/// Gets the displayer.
	/// </summary>
	/// <value>The displayer.</value>
	override public string Displayer
	{
		get
		{
			return CallLuaFun_string("GetDisplayer");
		}
	}
	
	public void CallLuaFunction(string methodName, params object[] param)
	{
		CallLuaFunctionInternal(methodName, param);
	}

	public object[] CallLuaFunctionInternal(string methodName, params object[] param)
	{
		return mLuaInterface.CallLuaFunctionInternal(methodName, param);
	}

	protected int CallLuaFunc_int(string funcName, params object[] param)
	{
		// Unboxing needs the exact boxed type, so this cast works only if the script's first
		// return value arrives as an int.
		return (int)CallLuaFunctionInternal(funcName, param)[0];
	}

	protected float CallLuaFunc_float(string funcName, params object[] param)
	{
		// Goes through double, so the script value must arrive boxed as a double before it is
		// narrowed to float.
		return (float)CallLuaFunc_double(funcName, param);
	}

	protected double CallLuaFunc_double(string funcName, params object[] param)
	{
		return (double)CallLuaFunctionInternal(funcName, param)[0];
	}

	protected string CallLuaFun_string(string funcName, params object[] param)
	{
		return (string)CallLuaFunctionInternal(funcName, param)[0];
	}
}
