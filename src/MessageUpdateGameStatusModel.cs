/// <summary>
/// Envelope carrying an UpdateGameStatus: sequence number, room id and status.
/// </summary>
public  class MessageUpdateGameStatusModel : BaseModel
{
	public HeaderModel h;
	public UpdateGameStatus b;
}
