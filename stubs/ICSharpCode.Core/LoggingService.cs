// 替身：代替 ICSharpCode.Core 库的日志服务（NuGet 上没有该库），交给 log4net 记录。
using System;
using System.Configuration;
using log4net;
using log4net.Config;

namespace ICSharpCode.Core
{
    /// <summary>
    /// 日志服务；程序配置中没有log4net节时输出到控制台
    /// </summary>
    public static class LoggingService
    {
        private static readonly ILog log;

        static LoggingService()
        {
            if (ConfigurationManager.GetSection("log4net") != null)
            {
                XmlConfigurator.Configure();
            }
            else
            {
                BasicConfigurator.Configure();
            }
            log = LogManager.GetLogger("Zenrolor");
        }

        internal static ILog GetLogger(Type type)
        {
            return LogManager.GetLogger(type);
        }

        public static void Debug(object message)
        {
            log.Debug(message);
        }

        public static void DebugFormatted(string format, params object[] args)
        {
            log.DebugFormat(format, args);
        }

        public static void Info(object message)
        {
            log.Info(message);
        }

        public static void InfoFormatted(string format, params object[] args)
        {
            log.InfoFormat(format, args);
        }

        public static void Warn(object message)
        {
            log.Warn(message);
        }

        public static void Warn(object message, Exception exception)
        {
            log.Warn(message, exception);
        }

        public static void WarnFormatted(string format, params object[] args)
        {
            log.WarnFormat(format, args);
        }

        public static void Error(object message)
        {
            log.Error(message);
        }

        public static void Error(object message, Exception exception)
        {
            log.Error(message, exception);
        }

        public static void ErrorFormatted(string format, params object[] args)
        {
            log.ErrorFormat(format, args);
        }

        public static void Fatal(object message)
        {
            log.Fatal(message);
        }

        public static void Fatal(object message, Exception exception)
        {
            log.Fatal(message, exception);
        }

        public static void FatalFormatted(string format, params object[] args)
        {
            log.FatalFormat(format, args);
        }

        public static bool IsDebugEnabled
        {
            get
            {
                return log.IsDebugEnabled;
            }
        }

        public static bool IsInfoEnabled
        {
            get
            {
                return log.IsInfoEnabled;
            }
        }

        public static bool IsWarnEnabled
        {
            get
            {
                return log.IsWarnEnabled;
            }
        }

        public static bool IsErrorEnabled
        {
            get
            {
                return log.IsErrorEnabled;
            }
        }

        public static bool IsFatalEnabled
        {
            get
            {
                return log.IsFatalEnabled;
            }
        }
    }

    /// <summary>
    /// 以类型T命名的日志
    /// </summary>
    public static class LoggingService<T>
    {
        private static readonly ILog log = LoggingService.GetLogger(typeof(T));

        public static void Error(object message, Exception exception)
        {
            log.Error(message, exception);
        }
    }
}
