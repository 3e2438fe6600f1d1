// Stand-in for the game's server: the game API under /android/. Each reply is in the form the
// game's calling code parses; request signs are checked and reply signs made with the keys in
// config.json "keys" (the constants as they stand in the game's code).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class GameServerHost
    {
        private const int PageSize = 10;

        // Same first season start as ArenaModel: 2017-10-01 09:00 local time, seasons a week apart.
        private static readonly long FirstSeasonStart = (new DateTime(2017, 10, 1, 9, 0, 0).Ticks
            - TimeZoneInfo.ConvertTimeFromUtc(new DateTime(1970, 1, 1), TimeZoneInfo.Local).Ticks) / 10000000;
        private const long SeasonSeconds = 604800;

        private string Api(string name, Req r)
        {
            switch (name)
            {
                case "getNoticeNew2": return Notice();
                case "gettime": return GetTime();
                case "checkuserId": return CheckUserId(r);
                case "register": return Register(r);
                case "uploaduserinfo": return UploadUserInfo(r);
                case "downloadDocument": return DownloadDocument(r);
                case "getCDKeyGift": return CdKeyGift(r);
                case "getNoticeInGame": return (string)Config["noticeInGame"] ?? string.Empty;
                case "uploadArenaInfo": return UploadArenaInfo(r);
                case "arenalist": return ArenaList(r);
                case "targetInfo": return TargetInfo(r);
                case "arenaBattleEnd": return ArenaBattleEnd(r);
                case "arenaRankList": return ArenaRankList(r);
                case "arenaMyRankList": return ArenaMyRankList(r);
                case "lastSeasonInfo": return LastSeasonInfo(r);
                case "gainSeasonReward": return GainSeasonReward(r);
                case "battleLogList": return BattleLogList(r);
                case "upload_money": return UploadMoney(r);
                case "ttt": return r["name"];
                default: return null;
            }
        }

        private string Key(string name)
        {
            return (string)Config["keys"][name];
        }

        /// <summary>md5 of text; wrong on purpose when the endpoint is in BadSigns.</summary>
        private string Sign(string endpoint, string text)
        {
            return Wire.Md5(BadSigns.Contains(endpoint) ? text + "#" : text);
        }

        private static string StateMsg(int state, string msg)
        {
            return Wire.Json(new JsonObject { ["state"] = state, ["msg"] = msg });
        }

        // ---- login, time, notices -------------------------------------------------------------

        private string Notice()
        {
            string json = Wire.Json(Config["notice"], "$");
            return json + "$" + Sign("getNoticeNew2", json + Key("KEY_SERV_DATA"));
        }

        private string GetTime()
        {
            string t = ServerTime.ToString();
            return t + "|" + Sign("gettime", t + Key("KEY_SERV_TIME"));
        }

        // md5Err|dataErr|permission|msg
        private string CheckUserId(Req r)
        {
            string id = r["document_id"];
            if (!Wire.SignOk(r["sign"], id + r["gold"] + r["money"] + r["vip_days"] + Key("CHECK_USER_SIGN")))
            {
                return "1|0|1|签名错误";
            }
            string blocked = (string)Config["blockedUsers"]?[id];
            if (blocked != null)
            {
                return "0|0|1|" + blocked;
            }
            return "0|0|0|ok";
        }

        // ---- cloud save -----------------------------------------------------------------------

        // error|content
        private string Register(Req r)
        {
            string id = r["document_id"], passport = r["passport"], password = r["password"];
            if (!Wire.SignOk(r["sign"], id + passport + password + Key("KEY_REG_UPLOAD")))
            {
                return "1|签名错误";
            }
            if (id == string.Empty || passport == string.Empty || password == string.Empty)
            {
                return "1|账号或密码不能为空";
            }
            if (State.Accounts.ContainsKey(passport))
            {
                return "1|账号已被注册";
            }
            State.Accounts[passport] = new Account { Password = password, DocumentId = id };
            Save();
            return "0|注册成功";
        }

        // 0|uploadTime or err|msg
        private string UploadUserInfo(Req r)
        {
            string id = r["document_id"], info = r["info"];
            if (!Wire.SignOk(r["sign"], id + info + Key("KEY_REG_UPLOAD")))
            {
                return "1|签名错误";
            }
            if (!State.Accounts.Values.Any(a => a.DocumentId == id))
            {
                return "1|请先注册账号";
            }
            if (info == string.Empty)
            {
                return "1|存档为空";
            }
            long t = ServerTime;
            State.Saves[id] = new CloudSave { Info = info, UploadTime = t };
            Save();
            return "0|" + t;
        }

        // 0|content|json|sig or err|msg. The reply is split on '|', so '|' inside the save's JSON
        // strings goes out as \u007C (the same JSON once parsed); the sig is over the text sent.
        private string DownloadDocument(Req r)
        {
            string passport = r["passport"], password = r["password"];
            if (!Wire.SignOk(r["sign"], passport + password + Key("KEY_DOWNLOAD")))
            {
                return "1|签名错误";
            }
            Account account;
            if (!State.Accounts.TryGetValue(passport, out account) || account.Password != password)
            {
                return "1|账号或密码错误";
            }
            CloudSave save;
            if (!State.Saves.TryGetValue(account.DocumentId, out save))
            {
                return "1|该账号还没有上传存档";
            }
            string json = save.Info.Replace("|", "\\u007C");
            return "0|ok|" + json + "|" + Sign("downloadDocument", json + Key("KEY_DOWNLOAD"));
        }

        // ---- CD key ---------------------------------------------------------------------------

        // error:<msg> or {sidid, pfdfdk, edkdk, dkee, fdfd333}
        private string CdKeyGift(Req r)
        {
            string code = r["code"], name = r["name"];
            if (!Wire.SignOk(r["sign"], code + name + Key("KEY_CDKEY")))
            {
                return "error:签名错误";
            }
            var gift = Config["cdKeys"]?[code] as JsonObject;
            if (gift == null)
            {
                return "error:兑换码不存在";
            }
            List<string> names;
            if (!State.UsedCdKeys.TryGetValue(code, out names))
            {
                names = State.UsedCdKeys[code] = new List<string>();
            }
            if (names.Contains(name))
            {
                return "error:兑换码已使用";
            }
            names.Add(name);
            Save();
            string money = gift["money"]?.ToString() ?? "0";
            string packs = (string)gift["packs"] ?? string.Empty;
            string productId = (string)gift["productId"] ?? string.Empty;
            string ts = ServerTime.ToString();
            return Wire.Json(new JsonObject
            {
                ["sidid"] = Sign("getCDKeyGift", money + packs + productId + Key("KEY_CDKEY") + ts),
                ["pfdfdk"] = packs,
                ["edkdk"] = money,
                ["dkee"] = productId,
                ["fdfd333"] = ts,
            });
        }

        // ---- arena ----------------------------------------------------------------------------

        private ArenaPlayer Player(string documentId)
        {
            return State.ArenaPlayers.Find(p => p.DocumentId == documentId);
        }

        private static JsonObject RankJson(ArenaPlayer p)
        {
            return new JsonObject
            {
                ["id"] = p.Id.ToString(),
                ["document_id"] = p.DocumentId,
                ["rank"] = p.Rank.ToString(),
                ["lv"] = p.Lv.ToString(),
                ["name"] = p.Name,
                ["totalBattleNum"] = p.TotalBattleNum.ToString(),
                ["winNum"] = p.WinNum.ToString(),
                ["hp"] = p.Hp.ToString(),
                ["skills"] = p.Skills,
            };
        }

        /// <summary>{totalPage, page, list} for one page (from 1) of items.</summary>
        private static string Page(IEnumerable<JsonObject> items, int page)
        {
            var all = items.ToList();
            int totalPage = Math.Max(1, (all.Count + PageSize - 1) / PageSize);
            page = Math.Min(Math.Max(page, 1), totalPage);
            var list = new JsonArray();
            foreach (var item in all.Skip((page - 1) * PageSize).Take(PageSize))
            {
                list.Add(item);
            }
            return Wire.Json(new JsonObject { ["state"] = 0, ["totalPage"] = totalPage, ["page"] = page, ["list"] = list });
        }

        // A new player gets the next rank; a re-upload updates the player and keeps the rank.
        private string UploadArenaInfo(Req r)
        {
            string id = r["userId"], info = r["info"], lv = r["lv"], hp = r["hp"], skills = r["skills"];
            if (!Wire.SignOk(r["sign"], id + info + lv + hp + skills + Key("KEY_ARENA_5")))
            {
                return StateMsg(1, "签名错误");
            }
            if (id == string.Empty || info == string.Empty)
            {
                return StateMsg(1, "数据为空");
            }
            CheckSeason();
            var p = Player(id);
            if (p == null)
            {
                p = new ArenaPlayer
                {
                    Id = State.ArenaPlayers.Count == 0 ? 1 : State.ArenaPlayers.Max(x => x.Id) + 1,
                    DocumentId = id,
                    Rank = State.ArenaPlayers.Count + 1,
                };
                State.ArenaPlayers.Add(p);
            }
            p.Name = r["name"];
            p.Lv = r.Int("lv", 0);
            p.Hp = r.Int("hp", 0);
            p.Skills = skills;
            p.Info = info;
            Save();
            return Wire.Json(new JsonObject
            {
                ["state"] = 0,
                ["msg"] = string.Empty,
                ["rank"] = p.Rank,
                ["sign"] = Sign("uploadArenaInfo", p.Rank + Key("KEY_ARENA_6")),
            });
        }

        // Targets: list1 = up to 5 players just above, list2 = up to 2 just below.
        private string ArenaList(Req r)
        {
            string id = r["userId"];
            if (!Wire.SignOk(r["sign"], id + Key("KEY_ARENA")))
            {
                return StateMsg(1, "签名错误");
            }
            var me = Player(id);
            if (me == null)
            {
                return StateMsg(1, "请先上传竞技场数据");
            }
            var list1 = new JsonArray();
            var list2 = new JsonArray();
            foreach (var p in State.ArenaPlayers.OrderBy(p => p.Rank))
            {
                if (p.Rank < me.Rank && p.Rank >= me.Rank - 5)
                {
                    list1.Add(RankJson(p));
                }
                else if (p.Rank > me.Rank && p.Rank <= me.Rank + 2)
                {
                    list2.Add(RankJson(p));
                }
            }
            var data = new JsonObject { ["list1"] = list1, ["list2"] = list2 };
            var user = new JsonObject
            {
                ["rank"] = me.Rank.ToString(),
                ["totalBattleNum"] = me.TotalBattleNum.ToString(),
                ["winNum"] = me.WinNum.ToString(),
            };
            string sign = Sign("arenalist", Wire.Json(data) + Wire.Json(user) + Key("KEY_ARENA_4"));
            return Wire.Json(new JsonObject { ["state"] = 0, ["sign"] = sign, ["data"] = data, ["user"] = user });
        }

        private string TargetInfo(Req r)
        {
            string rank = r["rank"];
            if (!Wire.SignOk(r["sign"], rank + Key("KEY_ARENA")))
            {
                return StateMsg(1, "签名错误");
            }
            var p = State.ArenaPlayers.Find(x => x.Rank.ToString() == rank);
            if (p == null)
            {
                return StateMsg(1, "对手不存在");
            }
            return Wire.Json(new JsonObject
            {
                ["state"] = 0,
                ["msg"] = string.Empty,
                ["sign"] = Sign("targetInfo", p.Info + Key("KEY_ARENA_4")),
                ["data"] = p.Info,
            });
        }

        // result 1 = attacker won, 2 = lost; a win against a better-ranked defender swaps ranks.
        private string ArenaBattleEnd(Req r)
        {
            string battleId = r["battleId"], att = r["attakcer"], def = r["defender"], result = r["result"];
            if (!Wire.SignOk(r["sign"], battleId + att + def + result + Key("KEY_ARENA_3")))
            {
                return StateMsg(1, "签名错误");
            }
            CheckSeason();
            var a = Player(att);
            var d = Player(def);
            if (a == null || d == null || a == d)
            {
                return StateMsg(2, "玩家不存在");
            }
            int aBefore = a.Rank, dBefore = d.Rank;
            bool win = result == "1";
            if (win && d.Rank < a.Rank)
            {
                a.Rank = dBefore;
                d.Rank = aBefore;
            }
            a.TotalBattleNum++;
            d.TotalBattleNum++;
            if (win)
            {
                a.WinNum++;
            }
            else if (result == "2")
            {
                d.WinNum++;
            }
            State.BattleLogs.Add(new Dictionary<string, string>
            {
                ["id"] = (State.BattleLogs.Count + 1).ToString(),
                ["attacker_document_id"] = a.DocumentId,
                ["attacker_name"] = a.Name,
                ["attacker_lv"] = a.Lv.ToString(),
                ["attacker_rank_before"] = aBefore.ToString(),
                ["attacker_rank_after"] = a.Rank.ToString(),
                ["defender_document_id"] = d.DocumentId,
                ["defender_name"] = d.Name,
                ["defender_lv"] = d.Lv.ToString(),
                ["defender_rank_before"] = dBefore.ToString(),
                ["defender_rank_after"] = d.Rank.ToString(),
                ["time"] = ServerTime.ToString(),
                ["result"] = result,
            });
            Save();
            return Wire.Json(new JsonObject
            {
                ["state"] = 0,
                ["attacker_rank_before"] = aBefore,
                ["attacker_rank_after"] = a.Rank,
            });
        }

        private string ArenaRankList(Req r)
        {
            return Page(State.ArenaPlayers.OrderBy(p => p.Rank).Select(RankJson), r.Int("page", 1));
        }

        private string ArenaMyRankList(Req r)
        {
            var me = Player(r["userId"]);
            if (me == null)
            {
                return StateMsg(1, "暂未入榜");
            }
            return Page(State.ArenaPlayers.OrderBy(p => p.Rank).Select(RankJson), (me.Rank - 1) / PageSize + 1);
        }

        private string BattleLogList(Req r)
        {
            string id = r["userId"];
            var mine = State.BattleLogs
                .Where(l => l["attacker_document_id"] == id || l["defender_document_id"] == id)
                .Reverse()
                .Select(l =>
                {
                    var o = new JsonObject();
                    foreach (var kv in l)
                    {
                        o[kv.Key] = kv.Value;
                    }
                    return o;
                });
            return Page(mine, r.Int("page", 1));
        }

        /// <summary>When a new season has begun, the ranks as they stand become last season's.
        /// Run before any rank change, so the first arena upload fixes the season.</summary>
        private void CheckSeason()
        {
            long index = (long)Math.Floor((ServerTime - FirstSeasonStart) / (double)SeasonSeconds);
            if (State.SeasonIndex < 0)
            {
                State.SeasonIndex = index;
                Save();
            }
            else if (index > State.SeasonIndex)
            {
                State.SeasonIndex = index;
                State.LastSeasonRanks = State.ArenaPlayers.ToDictionary(p => p.DocumentId, p => p.Rank);
                State.SeasonRewardGained.Clear();
                Save();
            }
        }

        private string LastSeasonInfo(Req r)
        {
            CheckSeason();
            string id = r["userId"];
            int rank;
            State.LastSeasonRanks.TryGetValue(id, out rank);
            return Wire.Json(new JsonObject { ["rank"] = rank, ["hasGain"] = State.SeasonRewardGained.Contains(id) });
        }

        private string GainSeasonReward(Req r)
        {
            string id = r["userId"];
            if (!Wire.SignOk(r["sign"], id + Key("KEY_ARENA")))
            {
                return StateMsg(1, "签名错误");
            }
            CheckSeason();
            int rank;
            if (!State.LastSeasonRanks.TryGetValue(id, out rank))
            {
                return StateMsg(1, "未参与上一赛季");
            }
            if (State.SeasonRewardGained.Contains(id))
            {
                return StateMsg(1, "赛季奖励已领取");
            }
            State.SeasonRewardGained.Add(id);
            Save();
            return Wire.Json(new JsonObject
            {
                ["state"] = 0,
                ["rank"] = rank,
                ["sign"] = Sign("gainSeasonReward", rank + Key("KEY_ARENA_2")),
            });
        }

        // ---- logs -----------------------------------------------------------------------------

        // The game signs the name as escaped in the URL: checked on the raw value, or on the name
        // escaped again (an HTTP client may unescape some %XX on the way).
        private string UploadMoney(Req r)
        {
            string id = r["user_id"], type = r["use_type"], num = r["use_num"], key = Key("KEY_SERV_DATA");
            if (!Wire.SignOk(r["sign"], id + r.Raw("user_name") + type + num + key)
                && !Wire.SignOk(r["sign"], id + Wire.EscapeUrl(r["user_name"]) + type + num + key))
            {
                return "1";
            }
            State.MoneyLogs.Add(new Dictionary<string, string>
            {
                ["user_id"] = id,
                ["user_name"] = r["user_name"],
                ["use_type"] = type,
                ["use_num"] = num,
                ["time"] = ServerTime.ToString(),
            });
            Save();
            return "0";
        }

        private void KeepErrorLog(string path, Req r)
        {
            var entry = r.All;
            entry["path"] = path;
            entry["time"] = ServerTime.ToString();
            State.ErrorLogs.Add(entry);
            Save();
        }
    }
}
