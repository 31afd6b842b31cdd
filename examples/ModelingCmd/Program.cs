/*
 * Entry point that passes the command-line arguments to ModelingCmd.CreateModel and returns its
 * exit code.
 */
namespace WelriTra
{
    public class Program
    {
        public static int Main(string[] args)
        {
            return ModelingCmd.CreateModel(args);
        }
    }
}
