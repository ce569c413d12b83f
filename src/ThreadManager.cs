/*
 * Wraps a worker thread and coordinates it with the calling thread through two flags guarded by
 * lock(this): process marks a pending round of work, and exit asks for shutdown. ProcessStart
 * raises process, ProcessBegin waits for it, ProcessEnd lowers it and ProcessJoin waits for that.
 * Join raises exit, which releases both waits, then blocks until the thread returns. The waits
 * spin, yielding with Thread.Sleep(0) between checks.
 */
using System.Threading;

namespace SymphonyEngine
{
	public class ThreadManager
	{
        private Thread thread;
		private bool process;
        private bool exit;

		// スレッド初期化
		public ThreadManager( ThreadStart threadStart )
		{
		    thread = new Thread( threadStart );
		}
		
		// ハードウェアスレッドをスレッドに関連づける
		// レンダリングスレッドはハードウェアスレッド０
		// スレッドの場合はハードウェアスレッドを順番にくっつけていく
		public void SetProcessorAffinity( int hardwareThread )
		{
            // Pins the thread to the single hardware thread index given.
            thread.SetProcessorAffinity(new int[] { hardwareThread });
		}
		
	    // スレッドを開始する
	    public void Start()
	    {
            thread.Start();
		}
		
	    // スレッドの終了を監視
		public void Join()
		{ 
	        lock ( this )
			{ 
	            exit = true;
	        }
	        // exit is set before joining, so code polling IsExit or waiting in ProcessBegin or
	        // ProcessJoin can leave its loop.
	        thread.Join();
	    }
		
	    // プロセス開始を設定する
        public void ProcessStart()
		{ 
	        lock ( this )
			{ 
	            process = true;
			}
	    }

	    // スレッドの終了と、プロセス終了を監視する
	    public void ProcessJoin()
        {
	        bool block = false;
            do
			{
	            lock ( this )
				{ 
	                if ( exit )
					{ 
	                    block = true;
	                }
					if( !block && !process )
					{ 
						block = true;
					}
	            }
	            Thread.Sleep( 0 );
	        } while ( block == false );
		}

		// スレッドの終了と、プロセス開始を監視する
		public void ProcessBegin()
		{
	        bool block = false;
			do
			{
	            lock ( this )
				{
	                if ( exit )
					{
	                    block = true;
	                }
	                if( !block && process == true )
					{
	                    block = true;
	                }
	            }
	            Thread.Sleep( 0 );
	        } while ( block == false );
	    }

	    // プロセス終了を設定する
        public void ProcessEnd()
		{
	        lock ( this )
			{ 
	            process = false;
			}
		}
		
	    // 終了情報を取得する
		public bool IsExit()
		{ 
	        bool flag;
			lock ( this )
			{ 
	            flag = exit;
			}
			return flag;
		}
	}
}
