/*
 * Builds a test push notification with a fixed title and message that fires at the given date,
 * with type id 9 and a constant string id.
 */
using System;
using UnityEngine;

public class TestPush : BasePushNotification
{
	public TestPush(DateTime fireDate)
	{
		Title = "Test push";
		Message = "test push message";
		FireDate = fireDate;
	}

	private static readonly string PushId = "TestPush";

	public override int NotificationTypeId
	{
		get { return 9; }
	}

	public string Id
	{
		get { return PushId; }
	}
}
