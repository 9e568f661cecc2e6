/*
 * Shared state held as public lists, counters and flags on a singleton; the private constructor
 * stops other code from creating instances with new, so they are reached through
 * TSingleton<GoodsManager>.Singleton.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ClientCore
{
    public class GoodsManager : TSingleton<GoodsManager>
    {
        public List<GameObject> _effect = new List<GameObject>();
        public List<BasePiece> _piece = new List<BasePiece>();
        public List<int> _newOpenID = new List<int>();
        public List<string> _requestId = new List<string>();
        public List<string> _newsID = new List<string>();
        public int levelRewardCount;
        public List<GameRequestType> _newRequestType = new List<GameRequestType>();
        public bool isPlayFilm;
        public bool isNewFinish = false;


        public int TiShiType;

        private GoodsManager()
        {
        }
    }
}
