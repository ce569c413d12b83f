/*
 * Starts and stops XACT cues by name, and lets callers schedule those actions a set number of
 * frames ahead. Play and Stop act at once and keep each started cue in a dictionary keyed by its
 * name, so starting a name again first cuts off its earlier cue. RequestPlay and RequestStop
 * instead take a Track from a pooled cache, fill in the name and delay, and queue it.
 * RequestExecute, called once per frame from the title task's Update, counts each delay down,
 * calls Play or Stop when it reaches zero and hands the Track back to the cache. Initialize fills
 * that cache, so requests made before it are dropped.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SymphonyEngine
{
    public class AudioManager
    {
        //■オーディオナンバーリスト
        private Dictionary<string, Cue> audio = new Dictionary<string, Cue>();

        //■リクエストプレイ
        private List<Track> listRequestPlay = new List<Track>();
        /// <summary>
        /// Delayed stop requests, like listRequestPlay above, wait here for RequestExecute; a Track
        /// leaves listCache when queued and goes back once fired.
        /// </summary>
        private List<Track> listRequestStop = new List<Track>();

        //■削除用
        private List<Track> listRemove = new List<Track>();

        //■キャッシュ
        private List<Track> listCache = new List<Track>();

        /// <summary>
        /// トラック
        /// </summary>
        private class Track
        {
            public string name;
            /// <summary>
            /// Number of RequestExecute calls still to skip; a wait of 2 fires on the third call.
            /// </summary>
            public int wait;
        }

        //------------------------------
        // イニシャライズ
        //------------------------------
        public void Initialize()
        {
            audio.Clear();
            listRequestPlay.Clear();
            listRequestStop.Clear();
            listRemove.Clear();

            // Adds 64 Tracks to the pool, which pending requests of both queues draw from
            // together.
            for (int i = 0; i < 64; i++)
            {
                listCache.Add(new Track());
            }
        }


        //------------------------------
        // プレイ
        //------------------------------
        public void Play(SoundBank soundBank, string name)
        {
            // audio holds at most one cue per name; Play and both Stop overloads take the entry
            // out after stopping its cue.
            Cue tmp;
            bool isHit;

            //■存在チェック
            isHit = audio.TryGetValue(name, out tmp);

            //■再生中であれば止める
            if (isHit)
            {
                // Stopping and removing the old entry first keeps the audio.Add below from
                // throwing on a duplicate key.
                tmp.Stop(AudioStopOptions.Immediate);
                audio.Remove(name);
            }

            //■サウンドバンク上の名称をコードで検索する
            tmp = soundBank.GetCue(name);

            //■再生
            tmp.Play();

            //■Ｑｕｅオブジェクトを登録（ｋｅｙ：＝Ｑｕｅオブジェクトの名称）
            {
                audio.Add(name, tmp);
            }
        }

        //------------------------------
        // ストップ
        //------------------------------
        public void Stop(SoundBank soundBank, string name)
        {
            Cue tmp;
            bool isHit;

            //■存在チェック
            isHit = audio.TryGetValue(name, out tmp);

            //■存在していれば
            if (isHit)
            {
                //■停止
                tmp.Stop(AudioStopOptions.Immediate);

                //■リストから除外する
                audio.Remove(name);
            }
        }

        //------------------------------
        // ストップ
        //------------------------------
        public void Stop(SoundBank soundBank)
        {
            Cue tmp;

            //■登録されているサウンドを全て停止
            foreach (KeyValuePair<string, Cue> item in audio)
            {
                tmp = item.Value;
                // Every cue is stopped inside the loop, and the dictionary is cleared only
                // afterwards, since removing entries while enumerating it would throw.
                tmp.Stop(AudioStopOptions.Immediate);
            }

            //■リストをクリア
            audio.Clear();
        }

        //------------------------------
        // リクエストプレイ
        //------------------------------
        public void RequestPlay(string name, int wait)
        {
            Track track;

            // With the pool empty the request is silently ignored.
            if (listCache.Count == 0)
            {
                return;
            }
            // The first pooled Track is filled in before the duplicate check, because IsExistTrack
            // compares by name and wait, not by reference.
            track = listCache[0];

            track.name = name;
            track.wait = wait;
            listCache.Remove(track);
            {
                // A request equal in both name and wait to one already queued is dropped and its
                // Track returns to the pool; the same name with another wait is queued separately.
                if (!IsExistTrack(listRequestPlay, track))
                {
                    listRequestPlay.Add(track);
                }
                else
                {
                    listCache.Add(track);
                }
            }
        }

        public void RequestPlay(string name)
        {
            // A wait of 0 fires on the next RequestExecute.
            RequestPlay(name, 0);
        }

        //------------------------------
        // リクエストストップ
        //------------------------------
        public void RequestStop(string name, int wait)
        {
            Track track;

            if (listCache.Count == 0)
            {
                return;
            }
            track = listCache[0];

            track.name = name;
            track.wait = wait;
            listCache.Remove(track);
            {
                // Same rule as RequestPlay: an identical name and wait already in the stop queue
                // is ignored.
                if (!IsExistTrack(listRequestStop, track))
                {
                    listRequestStop.Add(track);
                }
                else
                {
                    listCache.Add(track);
                }
            }
        }

        public void RequestStop(string name)
        {
            RequestStop(name, 0);
        }

        //------------------------------
        // リクエストエグゼキュート
        //------------------------------
        public void RequestExecute(SoundBank soundBank)
        {
            //■プレイ
            foreach (Track track in listRequestPlay)
            {
                // For example RequestPlay("x", 1): the first call lowers wait to 0, the second
                // call plays it.
                if (track.wait == 0)
                {
                    Play(soundBank, track.name);
                    listRemove.Add(track);
                }
                else
                {
                    track.wait--;
                }
            }
            {
                // Fired Tracks are collected in listRemove and taken out only after the loop,
                // because a List cannot change while it is enumerated; clearing listRemove lets
                // the stop pass reuse it.
                foreach (Track track in listRemove)
                {
                    listRequestPlay.Remove(track);
                    listCache.Add(track);
                }
                listRemove.Clear();
            }

            //■ストップ
            foreach (Track track in listRequestStop)
            {
                // Stops are handled after plays, so a play and a stop for the same name that come
                // due in one call leave the cue stopped.
                if (track.wait == 0)
                {
                    Stop(soundBank, track.name);
                    listRemove.Add(track);
                }
                else
                {
                    track.wait--;
                }
            }
            {
                foreach (Track track in listRemove)
                {
                    listRequestStop.Remove(track);
                    listCache.Add(track);
                }
                listRemove.Clear();
            }
        }

        //------------------------------
        // 指定トラック存在チェック
        //------------------------------
        private bool IsExistTrack(List<Track> listTrack, Track track)
        {
            bool result = false;

            foreach (Track tmp in listTrack)
            {
                // Matching on both fields is what lets the same name be queued with different
                // waits.
                if ((tmp.name == track.name) &&
                    (tmp.wait == track.wait))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}
