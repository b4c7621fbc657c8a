// Stand-in for the project's transform path component beside iTween: a path given by the positions
// of a list of transforms, which iTween.MoveTo follows relative to this object.
using System.Collections.Generic;
using UnityEngine;

public class iTweenTransformPath : MonoBehaviour
{
    public List<Transform> nodes = new List<Transform>();
}
