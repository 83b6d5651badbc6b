/*
 * Runs the built service as a separate process and drives it over net.tcp as duplex clients.
 * BackEnd is a class fixture, so one process serves every test in the class and is stopped after
 * them. Each Client gathers the reports pushed back through Notice during one session. The tests
 * check report count, city and values, that the back end keeps serving after an aborted client,
 * and that overlapping sessions keep their reports apart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
namespace WorldWeatherService.Tests {
    /// <summary>
    /// Starts the built back end under mono, as the README does, and stops it by ending its input.
    /// </summary>
    public class BackEnd : IDisposable {
        /// <summary>
        /// Input and output are redirected so the constructor can read the readiness line and
        /// Dispose can stop the process by closing its input.
        /// </summary>
        public readonly Process Process = Process.Start( new ProcessStartInfo( "mono", "WorldWeatherService.exe" ) {
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
        } );

        public BackEnd() {
            // Blocks until the back end prints its first line; if that line differs, the fixture
            // cannot be created and the tests in the class fail.
            Assert.StartsWith( "WeatherDuplexService listens at " + Program.Address, Process.StandardOutput.ReadLine() );
        }

        public void Dispose() {
            // Closing standard input makes the back end's ReadLine return, so Main leaves its
            // using block and the process exits.
            Process.StandardInput.Close();
            Process.WaitForExit();
        }
    }

    public class Client : IWeatherDuplexClient {
        /// <summary>
        /// Notice adds to this list and SetCity returns the same instance; the lock keeps
        /// concurrent callbacks from adding at once.
        /// </summary>
        private readonly List<WeatherStatus> reports = new List<WeatherStatus>();

        public void Notice(WeatherStatus weather) {
            lock (reports) reports.Add( weather );
        }

        public DuplexChannelFactory<IWeatherDuplexService> Factory() {
            // The InstanceContext wraps this Client, so the service's callbacks on these channels
            // reach its Notice.
            return new DuplexChannelFactory<IWeatherDuplexService>( new InstanceContext( this ),
                new NetTcpBinding( SecurityMode.None ), Program.Address );
        }

        public List<WeatherStatus> SetCity(string cityName) {
            var factory = Factory();
            factory.CreateChannel().SetCity( cityName );
            factory.Close();
            // Mono's net.tcp listener can drop a client that connects while an earlier session is
            // still closing, and that client then waits for ever: give the back end a moment.
            Thread.Sleep( 500 );
            return reports;
        }
    }

    public class WeatherDuplexServiceTests : IClassFixture<BackEnd> {
        [Fact]
        public void SetCityBringsAboutFourReportsOfThatCity() {
            var reports = new Client().SetCity( "Ankara" );

            // Reads the allowed summaries from the service's private field on a fresh instance, so
            // the check follows whatever that array holds.
            var summaries = (string[]) typeof( WeatherDuplexService )
                .GetField( "posibilities", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( new WeatherDuplexService() );
            Assert.InRange( reports.Count, 3, 5 );
            foreach (var report in reports) {
                Assert.Equal( "Ankara", report.City );
                Assert.InRange( report.Heat, 0, 29 );
                Assert.Contains( report.Summary, summaries );
            }
        }

        [Fact]
        public void AClientThatDropsItsChannelEarlyLeavesTheBackEndServing() {
            var factory = new Client().Factory();
            Task.Run( () => factory.CreateChannel().SetCity( "Ankara" ) );
            Thread.Sleep( 700 );
            // Abort drops the connection while the call may still be pending; the later client
            // then shows the back end still answers.
            factory.Abort();
            Thread.Sleep( 2000 );
            Assert.InRange( new Client().SetCity( "İzmir" ).Count, 3, 5 );
        }

        [Fact]
        public async Task OverlappingClientsGetOnlyTheirOwnReports() {
            var ankara = Task.Run( () => new Client().SetCity( "Ankara" ) );
            // The delay starts the İzmir session while the Ankara one is still open, so lists
            // holding only one city each show reports reach only their own caller.
            await Task.Delay( 700 );
            var izmir = await Task.Run( () => new Client().SetCity( "İzmir" ) );
            var ankaraReports = await ankara;

            Assert.InRange( izmir.Count, 3, 5 );
            Assert.All( izmir, r => Assert.Equal( "İzmir", r.City ) );
            Assert.InRange( ankaraReports.Count, 3, 5 );
            Assert.All( ankaraReports, r => Assert.Equal( "Ankara", r.City ) );
        }
    }
}
