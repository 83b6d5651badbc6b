/*
 * Runs the duplex weather service as a console process and writes one readiness line to standard
 * output, which the test fixture waits for before any client connects.
 */
using System;
using System.ServiceModel;
namespace WorldWeatherService {
    /// <summary>
    /// Hosts WeatherDuplexService on net.tcp until Enter is pressed or input ends.
    /// </summary>
    public class Program {
        public const string Address = "net.tcp://localhost:8733/WeatherDuplexService";

        public static void Main() {
            using (ServiceHost host = new ServiceHost( typeof( WeatherDuplexService ) )) {
                // The tests' clients use this same address and a NetTcpBinding with
                // SecurityMode.None.
                host.AddServiceEndpoint( typeof( IWeatherDuplexService ), new NetTcpBinding( SecurityMode.None ), Address );
                host.Open();
                Console.WriteLine( "WeatherDuplexService listens at " + Address );
                Console.ReadLine();
            }
        }
    }
}
