using System.IO;
using System.Reflection;
using log4net;

namespace Intel.Calnotor.Pinning.ShellExt
{
    public static class Log4NetMediator
    {
        public static readonly ILog Logger;
            
        /// <summary>
        /// Configuration comes from EvleTix.dll.config next to the assembly; any failure is
        /// swallowed so logging setup never breaks the shell host.
        /// </summary>
        static Log4NetMediator()
        {
            Logger = LogManager.GetLogger("EvleTix");
            try
            {
                log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "EvleTix.dll.config")));
            }
            catch
            {
            }
        }
    }
}
