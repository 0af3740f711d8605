/*
 * Envelope carrying a SendMessageModel: a game message plus its room.
 */
using UnityEngine;

public class MessageSendDataModel : BaseModel
{
	public HeaderModel h;
	public SendMessageModel b;
}
