// Stand-in for iikoFront: loads the plugin as the host does, keeps it running until Enter, then unloads it.
using System;
using Resto.Front.Api;

namespace Front
{
    public static class Program
    {
        public static void Main()
        {
            PluginContext.Operations = new FrontOperations();
            using (new Plugin.EntryPoint())
            {
                Console.WriteLine("iikoFront: the plugin is running; press Enter to stop it.");
                Console.ReadLine();
            }

            Console.WriteLine("iikoFront: the plugin is stopped.");
        }
    }
}
