// Stand-in for the maker's account client program (myZALVARENClient.exe), which talks to the maker's servers.
// It answers only the switches of the DTM's service support request (007 KeyStorage: account data, contact data,
// system information, sending the request and its state) on standard output, exit code 0; any other switch exits 1.
// The "server" is the folder Sent beside this program: a request sent is kept there.
using System;
using System.IO;
using System.Security;

namespace MyZalvarenClientStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            string home = AppDomain.CurrentDomain.BaseDirectory;
            string sent = Path.Combine(home, "Sent");
            switch (args.Length > 0 ? args[0].ToUpperInvariant() : "")
            {
                case "/READACCOUNTDATA":
                    // the account logged in: Account.xml beside the program (<AccountData><EMail/><PhoneNumber/></AccountData>), else none
                    string account = Path.Combine(home, "Account.xml");
                    Console.Write(File.Exists(account) ? File.ReadAllText(account) : "<AccountData><EMail></EMail><PhoneNumber></PhoneNumber></AccountData>");
                    return 0;
                case "/READCONTACTDATA":
                    // no service numbers of its own (the DTM takes its own); the network is there while its server folder can be written
                    bool network;
                    try { Directory.CreateDirectory(sent); network = true; } catch (Exception) { network = false; }
                    Console.Write("<ContactData><ServicePhone></ServicePhone><Hotline></Hotline><NetworkAvailable>" + (network ? "true" : "false") + "</NetworkAvailable></ContactData>");
                    return 0;
                case "/READSYSTEMINFO":
                    Console.Write("<SystemInformationen><OS_Info>" + SecurityElement.Escape(Environment.OSVersion.ToString()) + "</OS_Info></SystemInformationen>");
                    return 0;
                case "/SENDSERVICEMAIL":
                    // takes the request the DTM wrote into the temp folder
                    string request = Path.Combine(Path.GetTempPath(), "SENDSERVICEMAIL.xml");
                    if (!File.Exists(request))
                        return 1;
                    Directory.CreateDirectory(sent);
                    File.Copy(request, Path.Combine(sent, "SENDSERVICEMAIL_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".xml"));
                    return 0;
                case "/READSENDSERVICEMAILSTATE":
                    bool taken = Directory.Exists(sent) && Directory.GetFiles(sent).Length > 0;
                    Console.Write("<SendMailProgress><State>" + (taken ? "100" : "0") + "</State><Error>false</Error></SendMailProgress>");
                    return 0;
                default:
                    Console.Error.WriteLine("not served: " + string.Join(" ", args));
                    return 1;
            }
        }
    }
}
