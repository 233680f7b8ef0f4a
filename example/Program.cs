/*
 * Runs the platform layer through one Initialize, Update and Terminate cycle from the command
 * line. When TEXT is given, its UTF-8 bytes go into a save buffer of exactly that size and are
 * saved to FILE. FILE is then loaded back and printed as text. sFailed names the stage that
 * failed, and the process returns 2 for bad usage, 1 for a failed stage and 0 otherwise.
 */
using System;
using System.Text;
using nspPlatform;
using nspPlatform.nspUnsafeMemory;

/// <summary>
/// Unity の役: 起動時に Initialize、1 フレームの Update、終了時に Terminate を呼びます.
/// dotnet run --project example -- FILE [TEXT]
/// </summary>
public static class clsProgram
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- FILE [TEXT]");
            return 2;
        }
        string sPath = args[0];
        // Null means no stage has failed yet; otherwise it holds the word put into the final error
        // message.
        string sFailed = null;

        clsPlatformSystem.Initialize();
        clsLocalStrageDll cStrage = clsPlatformSystem.System.Strage;
        try
        {
            // TEXT があればセーブバッファに書いて FILE に保存します.
            if (args.Length > 1)
            {
                byte[] aryByte = Encoding.UTF8.GetBytes(args[1]);
                // Sized by byte count, not character count: "héllo" gives 6 bytes because é takes
                // two in UTF-8.
                cStrage.CreateSaveBuffer(aryByte.Length);
                clsStream cStream = null;
                cStrage.GetSaveBuffer(ref cStream);
                if (cStream != null)
                {
                    cStream.WriteArray(ref aryByte);
                }
                cStrage.Save(sPath);
                // Read right after Save, because a later successful call clears the failure state.
                sFailed = cStrage.IsFailed() ? "save" : null;
            }

            clsPlatformSystem.Update();

            // Without TEXT this loads whatever FILE already holds; after a failed save the load is
            // skipped, so the error names the save.
            if (sFailed == null)
            {
                cStrage.Load(sPath);
                sFailed = cStrage.IsFailed() ? "load" : null;
            }
            if (sFailed == null)
            {
                clsStream cStream = null;
                cStrage.GetLoadBuffer(ref cStream);
                string sText = string.Empty;
                // With no length, ReadText reads the whole buffer.
                cStream.ReadText(ref sText);
                Console.WriteLine(sText);
            }
        }
        catch (Exception e)
        {
            // File.Create and File.Delete reach the caller with their exceptions.
            Console.Error.WriteLine(e.Message);
            // A caught exception still counts as a failure, so the process returns 1.
            sFailed = "save or load";
        }
        // Placed after the catch so the layer is shut down on every path past Initialize.
        clsPlatformSystem.Terminate();

        if (sFailed != null)
        {
            Console.Error.WriteLine("The " + sFailed + " of " + sPath + " failed.");
            return 1;
        }
        return 0;
    }
}
