using UnityEngine;

/// <summary>
/// The bones of a creature's model, handed in by the game; effects start from and aim at them.
/// FindBone gives null for a bone the model does not have, and the root for an empty name.
/// </summary>
public interface ICreatureBip
{
    Transform GetTransform { get; }

    Transform FindBone(string boneName);
}
