public delegate void AlbenorSimpleDele();

public delegate void AlbenorIntDele(int value);

public delegate void AlbenorBoolDele(bool value);

public delegate void TimerEvent(AlbenorTimerEvent eventType, float[] paramArray);
