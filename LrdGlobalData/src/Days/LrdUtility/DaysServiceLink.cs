/*
 * Passes messages between processes of the same user over a WCF named pipe, and manages the helper
 * processes on either end. SendObject is the data contract carrying a command plus optional
 * string, number, list and dictionary payloads, and it can estimate how to split a list into parts
 * near a 16 KB limit. SendService is hosted as one instance and hands each received object to the
 * handler attached to SendEvent. PrcessRelate finds the GvdService and Days processes owned by the
 * current user through WMI, starts them when asked, or sends a logout command to the service's
 * pipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Serialization;
using System.Management;
using System.Threading;

using System.Runtime.Serialization;
using System.ServiceModel;
using Days.LrdConstant;
using System.Diagnostics;
using Days.LrdGlobalDataName;
using System.Web;

namespace Days.LrdUtility
{
    [DataContract]
    public class SendObject
    {
        public SendObject()
        {
        }
        /// <summary>
        /// Only this backing field starts non-null; the list, dictionary and command members stay
        /// at their defaults until assigned.
        /// </summary>
        private string _str = string.Empty;
        [System.Runtime.Serialization.DataMember]
        public string SendData
        {
            get { return _str; }
            set { _str = value; }
        }

        private ulong _int64;
        [System.Runtime.Serialization.DataMember]
        public UInt64 SendDataUInt
        {
            get { return _int64; }
            set { _int64 = value; }
        }

        private Dictionary<string,DateTime> _obj;
        [System.Runtime.Serialization.DataMember]
        public Dictionary<string,DateTime> SendDataDic
        {
            get { return _obj; }
            set { _obj = value; }
        }

        private List < string > _list;
        [System.Runtime.Serialization.DataMember]
        public List< String> SendList
        {
            get { return _list; }
            set { _list = value; }
        }
        private List<ulong> _list64;
        [System.Runtime.Serialization.DataMember]
        public List<UInt64> SendListUInt
        {
            get { return _list64; }
            set { _list64 = value; }
        }

        private List<Tuple<long,ulong>> _ListTup;
        [System.Runtime.Serialization.DataMember]
        public List<System.Tuple<Int64, UInt64>> SendListTuple
        {
            get { return _ListTup; }
            set { _ListTup = value; }
        }

        private LrdMessage _command;
        [System.Runtime.Serialization.DataMember]
        public LrdMessage Command
        {
            get { return _command; }
            set { _command = value; }
        }

        /// <summary>
        /// Serializes the whole object with DataContractSerializer, raises num from 1 until the
        /// size divided by num drops under 16 KB, then spreads the given list's items over that
        /// many parts. For a 40,000-byte object, 40,000 and 20,000 are too big and 13,333 passes,
        /// so num is 3, and a 10-item list gives EachSize 4. Under 16 KB num stays 1 and EachSize
        /// is the whole count; a null list throws at list.Count.
        /// </summary>
        public void CheckSendSize<T>( List< T> list,out int num , out int EachSize)
        {
            num = 1;
            EachSize = 0;
            using ( MemoryStream ms = new MemoryStream() )
            {
                DataContractSerializer ser = new DataContractSerializer( typeof(SendObject ) );
                ser.WriteObject( ms,this );
                Int64 size = ms.Length;

                Int64 totalsize = size;
                while( totalsize >= 16 * 1024 )
                {
                    num += 1;
                    totalsize = size / num;
                }
            }
            EachSize = list.Count;
            if( num > 1 )
            {
                int TotalCount = list.Count;
                // Rounding up lets num parts of EachSize items cover every item, with the last
                // part possibly shorter.
                EachSize = (int)(Math.Ceiling( (float)TotalCount / (float)num ));
            }
        }

    }
    /// <summary>
    /// WCF上でのメッセージ通信事業
    /// </summary>

    [ServiceBehavior(InstanceContextMode=InstanceContextMode.Single)]
    public class SendService : IDaysService
    {
        public delegate void EventHandle(SendObject obj);

        /// <summary>
        /// The host attaches its handler to this public delegate field; because the service runs as
        /// a single instance, that one handler receives every incoming message.
        /// </summary>
        public EventHandle SendEvent;
        public void Send(SendObject obj)
        {
            // With no handler attached, the received object is dropped without error.
            if (SendEvent != null)
            {
                SendEvent(obj);
            }
        }
    }
    [ServiceContract]
    public interface IDaysService
    {
        [OperationContract]
        void Send(SendObject obj);
    }


    public class PrcessRelate
    {
        /// <summary>
        /// With bStart true it returns true only when no user-owned GvdService was running, after
        /// trying to launch it; if one was already running it returns false. With bStart false it
        /// sends a logout command to a running service and returns true once a send succeeds, or
        /// false if none is running or every attempt fails.
        /// </summary>
        public static bool CheckTaskProcessAlive( bool bStart = true )
        {
            LrdGlobalData Lgd = LrdGlobalData.GetInstance();
            string daysapppath = LrdFileOperation.GetApplicationPath() + "\\GvdService.exe";

            Process[] pss = Process.GetProcessesByName( "GvdService" );
            bool bFind = false;
            foreach( Process ps in pss )
            {
                // Processes owned by other accounts do not count; a failed owner lookup yields
                // UnknownUser and so does not match.
                if( PrcessRelate.UserNameFromProcess( ps ) == Environment.UserName )
                {
                    bFind = true;
                }
            }

            if( bStart )
            {
                if( bFind == false )
                {
                    if( File.Exists( daysapppath ) )
                    {
                        try
                        {
                            Process.Start(daysapppath);
                            // After launching, it sleeps 200 ms and re-lists GvdService processes
                            // on each of 50 passes, roughly ten seconds in total.
                            for( int i = 0 ; i < 50 ; i++ )
                            {
                                Thread.Sleep( 200 );
                                Process[] pss2 = Process.GetProcessesByName( "GvdService" );

                                foreach( Process ps in pss2 )
                                {
                                    if( PrcessRelate.UserNameFromProcess( ps ) == Environment.UserName )
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        catch(System.ComponentModel.Win32Exception )
                        {

                        }
                    }
                    // Returns true whether or not the executable existed or started, since a
                    // Win32Exception from Process.Start is swallowed.
                    return true;
                }
            }
            else
            {
                if( bFind )
                {
                    bool bsend = false;
                    for( int i = 0; i < 50; i++ )
                    {
                        try
                        {
                            // The binding has no transport security, and the address is suffixed
                            // with EncodeClass.getUserName(), so it must match the endpoint the
                            // service opened.
                            using( var cf = new ChannelFactory<IDaysService>( new NetNamedPipeBinding( NetNamedPipeSecurityMode.None ), "net.pipe://daysservice/sendmessage-" + EncodeClass.getUserName() ) )
                            {
                                var proxy = cf.CreateChannel();

                                SendObject senobj = new SendObject();
                                senobj.Command = LrdMessage.LRD_USER_LOGOUT;
                                proxy.Send( senobj );
                                bsend = true;
                                // The first successful Send ends the retry loop; leaving the using
                                // block disposes the factory.
                                break;
                            }
                        }
                        catch ( System.ServiceModel.EndpointNotFoundException )
                        {

                        }
                        catch( System.ServiceModel.CommunicationObjectFaultedException)
                        {
                        }
                        catch( System.TimeoutException )
                        {
                        }
                        catch( System.ServiceModel.FaultException )
                        {

                        }
                        {
                            // Reached only after a failed attempt; if the user's GvdService has
                            // exited, the loop stops instead of retrying.
                            Process[] pss2 = Process.GetProcessesByName( "GvdService" );
                            bool bfind = false;

                            foreach( Process ps in pss2 )
                            {
                                if( PrcessRelate.UserNameFromProcess( ps ) == Environment.UserName )
                                {
                                    bfind = true;
                                    break;
                                }
                            }
                            if( bfind == false )
                            {
                                break;
                            }
                        }
                        // Fifty attempts with a 100 ms pause between them keep retrying for at
                        // least five seconds.
                        Thread.Sleep( 100 );
                    }
                    if( bsend )
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            // Reached when bStart is true and the service was already running, or when every
            // logout attempt failed.
            return false;
        }

        /// <summary>
        /// Returns true if the current user already runs Days, or if bLaunch is set and Days.exe
        /// exists and starts; otherwise false, including when Process.Start throws a
        /// Win32Exception.
        /// </summary>
        public static bool CehckDeskTopProcessAlive( bool bLaunch = false )
        {
            LrdGlobalData Lgd = LrdGlobalData.GetInstance();
            string daysapppath = LrdFileOperation.GetApplicationPath() + "\\Days.exe";

            Process[] pss = Process.GetProcessesByName( "Days" );
            bool bFind = false;
            foreach( Process ps in pss )
            {
                if( PrcessRelate.UserNameFromProcess( ps ) == Environment.UserName )
                {
                    bFind = true;
                }
            }

            if( bFind == false )
            {
                if( File.Exists( daysapppath ) )
                {
                    try
                    {
                        if( bLaunch )
                        {
                            Process.Start(daysapppath);
                            return true;
                        }
                        else
                        {
                            return false;
                        }

                    }
                    catch( System.ComponentModel.Win32Exception )
                    {
                         
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Looks the process up in WMI's Win32_Process by id and calls GetOwner, which fills the
        /// two-element array with user and domain. Only the user part is returned, so it compares
        /// directly with Environment.UserName. Any exception, a null owner or no matching row, as
        /// when the process has already exited, gives UnknownUser.
        /// </summary>
        public static string UserNameFromProcess( Process pro)
        {
            try
            {
                string Query = "Select * From Win32_Process Where ProcessID = " + pro.Id.ToString();
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(Query);
                foreach( ManagementObject mo in searcher.Get() )
                {
                    String[] Owner = new String[2];
                    mo.InvokeMethod( "GetOwner" , (object[])Owner );
                    if( Owner[0] != null )
                    {
                        return Owner[0];
                    }
                    return "UnknownUser";
                }
            }
            catch
            {

            }
            return "UnknownUser";
        }
        /// <summary>
        /// Takes the foreground window's owning process id from LrdNative and resolves it with
        /// Process.GetProcessById, which throws if that process is no longer running.
        /// </summary>
        public static Process GetActiveProcess()
        {
            int id;
            LrdNative.GetWindowThreadProcessId( LrdNative.GetForegroundWindow() , out id );
            return Process.GetProcessById( id );
        }


    }

}
