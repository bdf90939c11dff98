/*
 * Plain data holder for a child user's profile, reading statistics and VIP state, with no
 * behaviour of its own. Every member is a settable property except IsVip and VipIsOverdue, which
 * are public fields that start as false.
 */
using UnityEngine;

namespace BookReader
{

    public class UserData
    {
        public string ChildId { get; set; }

        public string Name { get; set; }
        public string Birthday { get; set; }
        public string Sex { get; set; }

        public string Avatar { get; set; }

        public int UserGold { get; set; }

        public int UserLevel { get; set; }

        public int UserCurProcess { get; set; }

        public int UserTotalProcess { get; set; }

        public int ReadBookNum { get; set; }
        public int ReadDays { get; set; }


        public int ReadMinute { get; set; }

        public int TodayReadMinute { get; set; }

        public string LeadChildNum { get; set; }

        public int EyeModelTime { get; set; }

        public string NetworkState { get; set; }

        public int MsgState { get; set; }

        public string VipExpired {get;set;}
        public bool IsVip = false;
        public bool VipIsOverdue = false;
        public bool IsHaveChannel { get; set; }
    }
}
