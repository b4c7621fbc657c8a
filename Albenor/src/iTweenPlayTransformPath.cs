/*
 * Moves the attached GameObject along the Transform nodes of an iTweenTransformPath using
 * iTween.MoveTo. PlayPath, which Awake calls when playOnAwake is set, picks a speed-based or a
 * time-based move, and both pass the path's own transform as pathparent.
 */
using UnityEngine;

public class iTweenPlayTransformPath : MonoBehaviour
{
	public bool playOnAwake;
	public bool orientToPath;
	public bool isLoacl;
    public float speed;
    public float time;

    public iTween.LoopType loopType;
    public iTween.EaseType easeType;

	public iTweenTransformPath path;

    void Awake()
    {
        if (playOnAwake)
        {
               PlayPath();
        }
    }
    public void PlayPath()
    {
		// A positive speed takes priority, and time is used only when speed is zero or negative.
		// For example, with speed 0 and time 3, the move lasts three seconds.
		if (speed > 0) {
			PlayPathBySpeed(path.nodes.ToArray(), orientToPath, isLoacl, speed, loopType, path.transform);
		} else {
			PlayPathByTime(path.nodes.ToArray(), orientToPath, isLoacl, time, loopType, path.transform);
		}
    }

	public void PlayPathBySpeed(Transform[] path,bool orienttopath,bool isLocal, float speed, iTween.LoopType loopType, Transform pathParent)
    {
        // The easeType field is read directly because this overload has no ease parameter.
        iTween.MoveTo(this.gameObject, iTween.Hash("path", 
		              path, "movetopath", false, "orienttopath", orienttopath, "islocal", isLocal, "speed", speed, "looptype", loopType, "easetype", easeType,"pathparent",pathParent));
    }

	public void PlayPathByTime(Transform[] path,bool orienttopath,bool isLocal, float time, iTween.LoopType loopType, Transform pathParent)
    {
		iTween.MoveTo(this.gameObject, iTween.Hash("path", 
		              path, "movetopath", false, "orienttopath", orienttopath, "islocal", isLocal, "time", time, "looptype", loopType, "easetype", easeType,"pathparent",pathParent));
    }
}
