/*
 * Exposes a static Autofac container field and a ContainerBuilder extension method with an empty
 * body.
 */
using Autofac;


namespace Abfallratgeber.Services
{
    public static class IoC
    {
        public static IContainer Container;

        public static void RegisterServiceDependencies(this ContainerBuilder builder)
        {

        }
    }
}
