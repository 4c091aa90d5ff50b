// Stands in for the Vibration plug-in (Vibration.Vibrate): the phone's vibrator, printed as "[vibrate] ...".
using System;

public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        Console.Error.WriteLine("[vibrate] " + milliseconds + " ms");
    }
}
