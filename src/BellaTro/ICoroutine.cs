using System;

namespace BellaTro
{
	// ********************************************************************
	//  Class:	ICoroutine
	/// <summary>
	/// This object is the handle to the coroutine which allows the user to stop it if necessary
	/// </summary>
	public interface ICoroutine
	{
        Boolean IsRunning { get; }
		
        void Stop();
	}
}
