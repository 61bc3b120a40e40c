using System;
using System.ServiceModel;
using Thoughtworks.SAOT.Object;

namespace Thoughtworks.SAOT.Sender
{
    /// <summary>
    /// Hosts MessageSender and SAOTService as App.config sets them up, and pushes each line typed
    /// on standard input to the clients that called Init; an empty line or the end of input stops.
    /// </summary>
    public class Program
    {
        static void Main(string[] args)
        {
            ServiceHost messageSenderHost = new ServiceHost(typeof(MessageSender));
            ServiceHost saotServiceHost = new ServiceHost(typeof(SAOTService));
            messageSenderHost.Open();
            saotServiceHost.Open();
            MessageBox messageBox = new MessageBox()
            {
                FunctionCode = "Console",
                Name = "Console",
                MessageEnable = true
            };
            MessageBox.AddMessageBox(messageBox);
            Console.WriteLine("Listening on {0} and {1}",
                messageSenderHost.Description.Endpoints[0].Address,
                saotServiceHost.Description.Endpoints[0].Address);
            string line;
            while (!String.IsNullOrEmpty(line = Console.ReadLine()))
            {
                messageBox.SendMessage(new Message() { Content = line });
            }
            messageSenderHost.Close();
            saotServiceHost.Close();
        }
    }
}
