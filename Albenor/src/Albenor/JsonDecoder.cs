/*
 * Decodes a JSON string into T with Unity's JsonUtility.
 */
using System;
using UnityEngine;

namespace Albenor
{
	public class JsonDecoder<T> : IDecoder<T>
	{
		public T Decode(String input)
		{
			return JsonUtility.FromJson<T>(input);
		}
	}
}
