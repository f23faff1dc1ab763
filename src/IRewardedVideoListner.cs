public interface IRewardedVideoListner
{
	void onRewardedVideoFinished();
}
