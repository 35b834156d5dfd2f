/*
 * Tracks two flags that both start true and only ever go false: Stop clears KeepRunning, and
 * SetNotRunning clears IsRunning.
 */
namespace BellaTro
{
	public class Coroutine : ICoroutine
	{
		private bool m_isRunning = true;
		private bool m_keepRunning = true;
		
		public Coroutine ()
		{
		}
		
		public bool IsRunning
		{
			get { return m_isRunning; }
		}
		
		public bool KeepRunning
		{
			get { return m_keepRunning; }
		}
		
		public void Stop ()
		{
			m_keepRunning = false;
		}
		
		public void SetNotRunning ()
		{
			m_isRunning = false;
		}
	}
}
