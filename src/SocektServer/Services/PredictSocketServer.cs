/*
 * Reports whether the socket server is absent by trying to open its named mutex: opening succeeds
 * only while some process holds it, and any exception leaves the result true.
 */
using System;
using System.Threading;
using Brilerel.Infrastructure;
namespace Brilerel.SocektServer.Services
{
    public static class PredictSocketServer
    {
        public static bool IsSocektServerNotExist()
        {
            string MutexString = "{EB028547-0B5C-4BFF-A23E-78656D726C04}";
            bool notExisted = true;
            try
            {
                // The handle is only probed and then disposed at once.
                using (Mutex.OpenExisting(MutexString))
                {
                    notExisted = false;
                    Logging.Info("PredictSocketServer,notExisted = false");
                }
            }
            catch (Exception ex)
            {
                Logging.Info("PredictSocketServer,Mutex excpetion=" + ex.Message);
            }  
            return notExisted;
        }
    }
}
