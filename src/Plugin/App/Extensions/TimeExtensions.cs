/*
 * Lets an int be read as seconds: 30.ToSeconds() equals TimeSpan.FromSeconds(30).
 */
using System;

namespace Plugin.App.Extensions
{
    public static class TimeExtensions
    {
        public static TimeSpan ToSeconds(this int seconds)
        {
            return TimeSpan.FromSeconds(seconds);
        }
    }
}
