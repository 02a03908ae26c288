// Stand-in for the Xbox 360 only Thread.SetProcessorAffinity of XNA: a desktop leaves thread
// placement to the system, so it does nothing.
namespace System.Threading
{
    public static class ProcessorAffinityExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
