/*
 * A singleton holding shared health-time values. In the code shown, HealthyTimeView's OnDisable
 * writes StartTime and IsUpdateTime.
 */
using UnityEngine;

/// <summary>
/// 健康时间管理Model
/// </summary>
public class HealythTimeModel : Singleton<HealythTimeModel> {
    public bool IsInit;
    public float HealthyTime;
    public float HealthyStartTime;
    public bool IsStartTime;
    public float StartTime;
    public bool IsUpdateTime;
}
