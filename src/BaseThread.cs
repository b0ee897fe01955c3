/*
 * Wraps a Thread that runs the subclass's Run; Start builds a fresh Thread once the current one
 * has been started, so the object can run again.
 */
using System.Threading;

public abstract class BaseThread
{
	private Thread _thread;

	public BaseThread()
	{
		this._thread = new Thread(new ThreadStart(this.Run));
	}

	public void Start()
	{
		if (this._thread.ThreadState != ThreadState.Unstarted)
		{
			this._thread = new Thread(new ThreadStart(this.Run));  
		}
		this._thread.Start();
	}

	public abstract void Run();

	public void Join()
	{
		this._thread.Join();
	}

	public bool isAlive()
	{
		return this._thread.IsAlive;
	}

	public virtual void Abort(){
		this._thread.Abort();
	}

}
