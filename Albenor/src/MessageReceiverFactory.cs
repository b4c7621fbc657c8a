/*
 * Supplies an ITcpMessageReceiver to a network: either one receiver component kept on a scene
 * object, or a newly constructed one.
 */
using UnityEngine;

public class MessageReceiverFactory {

	public static ITcpMessageReceiver CreateCoroutineReceiver<T>() where T : MessageBase {
		ITcpMessageReceiver receiver = null;
		
		// Reuses the scene object named MessageReceiver, so repeated calls share one object.
		GameObject receiverObj = GameObject.Find("MessageReceiver");
		if(receiverObj == null) {
			receiverObj = new GameObject("MessageReceiver");
		}
		receiver = receiverObj.EnsureComponent<ThreadMessageReceiver>();
		
		return receiver;
	}

	public static ITcpMessageReceiver CreateThreadReceiver<T>() where T : MessageBase {
		ITcpMessageReceiver receiver = null;
		receiver = new ThreadMessageReceiver();
		return receiver;
	}
}
