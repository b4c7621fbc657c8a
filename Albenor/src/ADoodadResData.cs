/// <summary>
/// Base for doodad resource data. GetDoodadData wraps the GameObject for Normal doodads and returns
/// null for Control or any other type.
/// </summary>
public abstract class ADoodadResData 
{
	public AlbenorDoodadType doodadType;

	public AlbenorGameObjectData gameObjectData;

	public static ADoodadResData GetDoodadData(AlbenorDoodadType type, UnityEngine.GameObject originalGo)
	{
		ADoodadResData doodadData = null;
		switch (type)
		{
			case AlbenorDoodadType.Normal :
				doodadData = new AlbenorSceneDoodadResData(originalGo);
				break;
			case AlbenorDoodadType.Control :
				break;
		}

		return doodadData;
	}
}
