// Stand-in for the game's server: what it keeps between requests and runs, saved as JSON to the
// state file on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    public sealed class Account
    {
        public string Password { get; set; }
        public string DocumentId { get; set; }
    }

    public sealed class CloudSave
    {
        public string Info { get; set; }
        public long UploadTime { get; set; }
    }

    public sealed class ArenaPlayer
    {
        public int Id { get; set; }
        public string DocumentId { get; set; }
        public string Name { get; set; }
        public int Lv { get; set; }
        public int Hp { get; set; }
        public string Skills { get; set; }
        /// <summary>BattlePlayerData JSON as uploaded; sent back by targetInfo.</summary>
        public string Info { get; set; }
        public int Rank { get; set; }
        public int TotalBattleNum { get; set; }
        public int WinNum { get; set; }
    }

    public sealed class ServerState
    {
        private const int MaxLogs = 1000;

        /// <summary>passport -> account.</summary>
        public Dictionary<string, Account> Accounts { get; set; } = new Dictionary<string, Account>();
        /// <summary>document id -> last uploaded cloud save.</summary>
        public Dictionary<string, CloudSave> Saves { get; set; } = new Dictionary<string, CloudSave>();
        public List<ArenaPlayer> ArenaPlayers { get; set; } = new List<ArenaPlayer>();
        /// <summary>Arena battles, oldest first, with LogBattle's field names (all strings).</summary>
        public List<Dictionary<string, string>> BattleLogs { get; set; } = new List<Dictionary<string, string>>();
        /// <summary>CD key -> player names that used it.</summary>
        public Dictionary<string, List<string>> UsedCdKeys { get; set; } = new Dictionary<string, List<string>>();
        /// <summary>Arena season the ranks below belong to (-1 = not yet seen).</summary>
        public long SeasonIndex { get; set; } = -1;
        /// <summary>document id -> rank at the end of the last season.</summary>
        public Dictionary<string, int> LastSeasonRanks { get; set; } = new Dictionary<string, int>();
        public List<string> SeasonRewardGained { get; set; } = new List<string>();
        /// <summary>upload_money.php calls (user_id, user_name, use_type, use_num, time).</summary>
        public List<Dictionary<string, string>> MoneyLogs { get; set; } = new List<Dictionary<string, string>>();
        /// <summary>LogManager GETs (path, time and every query value).</summary>
        public List<Dictionary<string, string>> ErrorLogs { get; set; } = new List<Dictionary<string, string>>();

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            WriteIndented = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static ServerState Load(string file)
        {
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return new ServerState();
            }
            return JsonSerializer.Deserialize<ServerState>(File.ReadAllText(file), Options);
        }

        public void Save(string file)
        {
            TrimLogs(MoneyLogs);
            TrimLogs(ErrorLogs);
            if (string.IsNullOrEmpty(file))
            {
                return;
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            string tmp = file + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(this, Options));
            File.Move(tmp, file, true);
        }

        private static void TrimLogs(List<Dictionary<string, string>> logs)
        {
            if (logs.Count > MaxLogs)
            {
                logs.RemoveRange(0, logs.Count - MaxLogs);
            }
        }
    }
}
