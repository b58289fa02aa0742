// Stand-in for Clients.LocalChanel: the module of the local pipe channel, of which the plugin resolves nothing.
using Autofac;

namespace Clients.LocalChanel
{
    public class PipeServiceModule : Module
    {
    }
}
