/*
 * Moves the attached GameObject along a list of Vector3 points with iTween.MoveTo. On Awake, when
 * playOnAwake is set, the points come from the iTweenPath component on the same object if
 * playSelfPath is set, or else from a path looked up by pathName. The shorter overloads fill their
 * arguments from the inspector fields and then pass a Vector3 array to the overload that builds
 * the iTween hash. PlayPath runs at a fixed speed, while PlayPathInStory runs for a fixed time and
 * then calls a method named by handle.
 */
using UnityEngine;

public class iTweenPlayPath : MonoBehaviour
{
	public bool playOnAwake;
	public bool playSelfPath;
	public string pathName;
	public bool orientToPath;
	public bool isLoacl;
    public float speed;
    public float time;

    public iTween.LoopType loopType;
    public iTween.EaseType easeType;

    void Awake()
    {
        if (playOnAwake)
        {
            if (playSelfPath)
            {
                // The iTweenPath must sit on this same GameObject for the self-path branch.
                var path = this.GetComponent<iTweenPath>();
				this.PlayPath(path.nodes.ToArray(), orientToPath, isLoacl, speed, loopType, easeType);
            }
            else
            {
                this.PlayPath();
            }
        }
    }

    public void PlayPath()
    {
		PlayPath(pathName, orientToPath, isLoacl, speed, loopType, easeType);
    }

	public void PlayPath(string pathName, bool orienttopath, bool isLocal, float speed, iTween.LoopType loopType, iTween.EaseType easeType)
    {
        Vector3[] path = iTweenPath.GetPath(pathName);
        this.PlayPath(path, orienttopath, isLocal, speed, loopType, easeType);
    }


    public void PlayPath(Vector3[] path,bool orienttopath,bool isLocal, float speed, iTween.LoopType loopType, iTween.EaseType easeType)
    {
        // With movetopath false, iTween does not add a curve from the current position to the
        // first node.
        iTween.MoveTo(this.gameObject, iTween.Hash("path", 
					path, "movetopath", false, "orienttopath", orienttopath, "islocal", isLocal, "speed", speed, "looptype", loopType, "easetype", easeType));
    }

    public void PlayPathInStory(string handle)
    {
        // Uses the time field, not speed, so the path's length does not change how long the move
        // takes.
        this.PlayPathInStory(pathName, orientToPath, isLoacl, time, loopType, easeType, handle);
    }

    public void PlayPathInStory(string pathName, bool orienttopath, bool isLocal, float time, iTween.LoopType loopType, iTween.EaseType easeType,string handle)
    {
        Vector3[] path = iTweenPath.GetPath(pathName);
        this.PlayPathInStory(path, orienttopath, isLocal, time, loopType, easeType, handle);
    }


    public void PlayPathInStory(Vector3[] path, bool orienttopath, bool isLocal, float time, iTween.LoopType loopType, iTween.EaseType easeType, string handle)
    {
        // iTween sends the oncomplete message named by handle to oncompletetarget, here this
        // GameObject, so a method with that name must exist on one of its components.
        iTween.MoveTo(this.gameObject, iTween.Hash("path",
                    path, "movetopath", false, "orienttopath", orienttopath, "islocal", isLocal, "time", time, "looptype", loopType, "easetype", easeType, "oncomplete", handle, "oncompletetarget", gameObject));
    }
}
