/// <summary>
/// Event callback shapes: a bare notice, an int or bool, a timer event with its params, a ready
/// module, and a screen opened, closed or signalling.
/// </summary>
public delegate void AlbenorSimpleDele();

public delegate void AlbenorIntDele(int value);

public delegate void AlbenorBoolDele(bool value);

public delegate void TimerEvent(AlbenorTimerEvent eventType, float[] paramArray);

public delegate void AlbenorModuleReadyDele(AAlbenorModuleBase module);

public delegate void UIOpenDele(AAlbenorModuleBase module, AAlbenorUIBase ui);

public delegate void UICloseDele(int moduleId, int uiIndex);

public delegate void UIEventDele(AAlbenorUIBase ui);
