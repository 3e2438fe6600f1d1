// Stand-in for the game's server: standalone start.
//   dotnet run --project stubs/GameServer -- --port 8080 --config stubs/GameServer/config.json
//     --cdn Assets/StreamingAssets/res --state run/server-state.json
// Server time = this machine's clock + GAME_SERVER_TIME_OFFSET (seconds) when that is set.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            string config = null, cdn = null, state = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--config": config = args[i + 1]; break;
                    case "--cdn": cdn = args[i + 1]; break;
                    case "--state": state = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("usage: --port N --config FILE --cdn DIR --state FILE");
                        return 2;
                }
            }
            using (var host = GameServerHost.Start(port, config, cdn, state))
            {
                host.Log = Console.WriteLine;
                Console.WriteLine("game server stand-in: api " + host.ApiUrl + "  cdn " + host.CdnUrl + "  logs " + host.LogUrl
                    + "  time offset " + host.TimeOffsetSeconds + "s");
                var done = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
                done.Wait();
            }
            return 0;
        }
    }
}
