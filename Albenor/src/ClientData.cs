/*
 * Holds one row of the client data table: an id and a name.
 */
using UnityEngine;

//客户端数据表
public class ClientData
{
	public int id;				//0
	public string dataName;		//1
}
