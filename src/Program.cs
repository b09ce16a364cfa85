using System;

namespace artbook_fna
{
    /// <summary>
    /// The start: runs the screen stack until a page calls Exit. Content and data are read from
    /// base/ under the working directory, so start the program from the repository root.
    /// </summary>
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            using (ScreenManager game = new ScreenManager())
            {
                game.Run();
            }
        }
    }
}
