/*
 * Plain data for a local notification: its text, fire time, badge number and extra string pairs.
 */
using System.Collections.Generic;
using System;

public class LocalNotification
{
    public string alertAction;
    public string alertBody;
    public DateTime fireDate;
    public int applicationIconBadgeNumber;
    public Dictionary<string,string> userInfo;
}
