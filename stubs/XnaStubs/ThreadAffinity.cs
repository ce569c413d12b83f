// Stand-in for the Xbox 360's Thread.SetProcessorAffinity: the console's hardware threads are a
// device this machine lacks, so scheduling is left to the system.
namespace System.Threading
{
    public static class ThreadAffinity
    {
        public static void SetProcessorAffinity(this Thread thread, int[] hardwareThreads)
        {
        }
    }
}
