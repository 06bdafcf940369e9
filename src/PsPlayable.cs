/// <summary>
/// 播单列表中, 一个可播放影片的相关信息.
/// </summary>
public class PsPlayable
{
	public PsPlayable(){
	}
	/// <summary>
	/// topicId and orderInTopic default to 0 when omitted; playTime is the third argument even
	/// though it is stored last.
	/// </summary>
	public PsPlayable(long qpId, long albumId, int playTime, long topicId = 0L, int orderInTopic = 0){
		this.qpId = qpId;
		this.albumId = albumId;
		this.topicId = topicId;
		this.orderInTopic = orderInTopic;
		this.playTime = playTime;
	}
	public long qpId { get; set;}
	public long albumId { get; set;}
	public long topicId { get; set;}
	public int orderInTopic { get; set;}
	public int playTime { get; set;}
}
