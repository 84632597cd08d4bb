/*
 * Configures log4net when the application object is built and logs any exception that reaches the
 * WPF dispatcher. The constructor applies basic configuration, sets the named logger
 * "Log4net.MainForm" to the ALL level, and attaches a rolling UTF-8 file appender with a daily
 * date pattern to the App logger. An unhandled exception is logged with the current user name and
 * then marked handled.
 */
using System.Windows;
using log4net.Appender;
using log4net.Layout;
using log4net;
using log4net.Repository.Hierarchy;
using System;
using System.Text;
using System.Windows.Threading;

namespace BelmeNo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            Log = log4net.LogManager.GetLogger(typeof(App));
            // Basic configuration runs before the file appender is added, and that appender goes
            // on the App logger, not on the root logger.
            log4net.Config.BasicConfigurator.Configure();
            SetLevel("Log4net.MainForm", "ALL");
            AddAppender(this.CreateFileAppender());
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Log.Info(Models.CurrentUser.UserName);
            Log.Error(e.Exception); 
            // Marking the exception handled keeps WPF from shutting the application down after it
            // is logged.
            e.Handled = true;
        }

        private log4net.ILog Log { get; set; }

        /// <summary>
        /// Writes one file per day. With StaticLogFileName false, the name is File plus the date
        /// pattern, such as "MelbeVel yyyy-MM-dd.txt" in a Logs folder relative to the working
        /// directory.
        /// </summary>
        private RollingFileAppender CreateFileAppender()
        {
            var appender = new RollingFileAppender();
            appender.Name = "RollingLogFileAppender";
            appender.AppendToFile = true;
            appender.StaticLogFileName = false;
            appender.File = @"Logs//MelbeVel";
            appender.RollingStyle = RollingFileAppender.RollingMode.Date;
            appender.DatePattern = " yyyy-MM-dd'.txt'";
            appender.Encoding = Encoding.UTF8;

            PatternLayout patternLayout = new PatternLayout();
            patternLayout.ConversionPattern = "%date [%thread] %-5level %logger ==> %message%newline";
            // log4net applies the properties set above only when ActivateOptions is called, so it
            // must come after them and before use.
            patternLayout.ActivateOptions();

            appender.Layout = patternLayout;
            appender.ActivateOptions();

            return appender;
        }

        public void AddAppender(AppenderSkeleton appender)
        {
            Logger logger = (Logger)Log.Logger;

            // Contains compares appender objects, so the same instance is attached only once.
            if (!logger.Appenders.Contains(appender))
            {
                logger.AddAppender(appender);
            }
        }

        private void SetLevel(string loggerName, string levelName)
        {
            log4net.ILog log = log4net.LogManager.GetLogger(loggerName);
            log4net.Repository.Hierarchy.Logger l =
              (log4net.Repository.Hierarchy.Logger)log.Logger;

            // The level is looked up by name in the hierarchy's level map, so "ALL" lets this
            // named logger pass every event.
            l.Level = ((log4net.Repository.Hierarchy.Hierarchy)l.Hierarchy).LevelMap[levelName];
        }
    }
}
