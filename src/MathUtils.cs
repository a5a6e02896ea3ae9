public static class MathUtils
{
    /// <summary>
    /// Convert Seconds to minutes.
    /// </summary>
    /// <param name="seconds">Time in seconds that we want to convert</param>
    /// <returns>The given time in mins.</returns>
    public static float SecsToMins(float seconds)
    {
        return seconds / 60;
    }

    /// <summary>
    /// Convert minutess to hours.
    /// </summary>
    /// <param name="minutes">Time in minutes that we want to convert</param>
    /// <returns>The given time in hours.</returns>
    public static float MinsToHours(float minutes)
    {
        return minutes / 60;
    }

    /// <summary>
    /// Convert Seconds to houts.
    /// </summary>
    /// <param name="seconds">Time in seconds that we want to convert</param>
    /// <returns>The given time in hours.</returns>
    public static float SecsToHours(float seconds)
    {
        return seconds / 3600;
    }

    /// <summary>
    /// Formats a floating point hour to a human-readable hour.
    /// i.e. 8:45 is actually 8.75.
    /// </summary>
    /// <param name="floatHour">Hour in 24-hour format</param>
    /// <returns>Human-readable hour.</returns>
    public static string HourFormat24(float floatHour)
    {
        int hour = (int)floatHour;
        float restOfTime = floatHour - hour;
        int mins = (int)(restOfTime * 60);
        string res = null;
        if (mins < 10)
        {
            if (hour < 10)
            {
                res = "0" + hour + " : 0" + mins;
            }
            else
            {
                res = hour + " : 0" + mins;
            }
        }
        else if (hour < 10)
        {
            res = "0" + hour + " : " + mins;
        }
        else
        {
            res = hour + " : " + mins;
        }
        return res;
    }
}
