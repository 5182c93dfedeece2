namespace ArchivePlayer
{	/// <summary>Interface that wait animation classes provide. </summary>
	/// <summary>
	/// Each method returns false when it did not start or stop the animation.
	/// </summary>
	public interface IWaitAnimation
	{
		/// <summary>Starts the animation</summary>
		/// <returns>true if started, false otherwise.</returns>
		bool StartWaitAnimation();
		
		/// <summary>Stops the animation</summary>
		/// <returns>true if stopped, false otherwise.</returns>
		bool StopWaitAnimation();
	}
}
