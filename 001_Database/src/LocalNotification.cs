/*
 * Schedules local notifications from configuration rows through the platform notification helper.
 * SetupConfigedNotificationss reads each config row and parses its time and date fields according
 * to the row type. Weekday rows go to the weekly scheduler. Other rows go through the TType
 * overload, which maps the row type to a RepeatType flag before the final platform call.
 * Convenience overloads build ids from the time values.
 */
using System;

public class LocalNotification
{
	public enum RepeatType
	{
		None = 0,
		Year = 4,
		Month = 8,
		Day = 0x10,
		Hour = 0x20,
		Minute = 0x40,
		WeekOfYear = 0x2000
	};

	public static void SetupConfigedNotificationss()
	{
		// Clears the notification registered under id "0" before the configured rows are
		// scheduled.
		RemoveNotification("0");
		Database.CfgNotification[] arrayList = Database.CfgNotification.GetAll();
		foreach (Database.CfgNotification item in arrayList)
		{
			Database.CfgNotification.TType type = (Database.CfgNotification.TType)item.type;
			// Only types from None up to 6 are handled; any other row is ignored.
			if ((int)type < 7 && type >= Database.CfgNotification.TType.None)
			{
				// Fields that no row part fills keep these defaults, and a part that fails to
				// parse becomes 0 through TryParse. For example, a day_time of "8_30" gives 8:30,
				// while "8:30" does not split into two parts and stays 0:00.
				int year = -1, month = -1, day = -1, weekday = -1, hour = 0, minute = 0;

				string[] strs = item.day_time.Split('_');
				if (strs.Length == 2)
				{
					Int32.TryParse(strs[0], out hour);
					Int32.TryParse(strs[1], out minute);
				}
				// One-time rows need a full year_month_day param.
				if (type <= Database.CfgNotification.TType.None)
				{
					strs = item.param.Split('_');
					if (strs.Length == 3)
					{
						Int32.TryParse(strs[0], out year);
						Int32.TryParse(strs[1], out month);
						Int32.TryParse(strs[2], out day);
					}
				}
				else if (type == Database.CfgNotification.TType.Year)
				{
					strs = item.param.Split('_');
					if (strs.Length == 2)
					{
						Int32.TryParse(strs[0], out month);
						Int32.TryParse(strs[1], out day);
					}
				}
				else if (type == Database.CfgNotification.TType.Month)
				{
					Int32.TryParse(item.param, out day);
				}
				else if (type == Database.CfgNotification.TType.Weekday)
				{
					Int32.TryParse(item.param, out weekday);
					// Weekday rows are scheduled weekly under the row id and skip the general
					// AddNotification call.
					AddWeekCycleNotification(item.id.ToString(), hour, minute, weekday, item.title, item.desc);
					continue;
				}
				else if ((int)type > 4)
				{
					// Types above 4 other than Weekday are skipped.
					continue;
				}

				AddNotification(type, item.id.ToString(), year, month, day, hour, minute, item.title, item.desc);
			}
		}
	}

	static public void RemoveNotification(string _id)
	{
		PlatformHelper.Notifications.RemoveLocalNotification(_id);
	}

	static public void AddWeekCycleNotification(int hour, int min, int weekday, string title, string desc)
	{
		// The id is built from the slot, so 9, 0, 3 gives "9_0_3", and the same slot always yields
		// the same id.
		AddWeekCycleNotification(String.Format("{0}_{1}_{2}", hour, min, weekday), hour, min, weekday, title, desc);
	}
	static public void AddWeekCycleNotification(string _id, int hour, int min, int weekday, string title, string desc)
	{
		PlatformHelper.Notifications.AddWeekLocalNotification(_id, hour, min, weekday, title, desc);
	}

	static public void AddNotification(int year, int month, int day, int hour, int min, string title, string desc)
	{
		// The id joins the five values with underscores, so identical times give identical ids.
		string _id = String.Format("{0}_{1}_{2}_{3}_{4}", year, month, day, hour, min);
		AddNotification(RepeatType.None, _id, year, month, day, hour, min, title, desc);
	}

	static public void AddNotification(Database.CfgNotification.TType type, string _id, int year, int month, int day, int hour, int min, string title, string desc)
	{
		RepeatType repeatType = RepeatType.None;
		// Types not listed here keep RepeatType.None.
		switch (type)
		{
			case Database.CfgNotification.TType.None:
				repeatType = RepeatType.None;
				break;
			case Database.CfgNotification.TType.Year:
				repeatType = RepeatType.Year;
				break;
			case Database.CfgNotification.TType.Month:
				repeatType = RepeatType.Month;
				break;
			case Database.CfgNotification.TType.Day:
				repeatType = RepeatType.Day;
				break;
			// Hour rows map to the Hour repeat flag.
			case Database.CfgNotification.TType.Hour:
				repeatType = RepeatType.Hour;
				break;
			case Database.CfgNotification.TType.Weekday:
				repeatType = RepeatType.WeekOfYear;
				break;
		}

		AddNotification(repeatType, _id, year, month, day, hour, min, title, desc);
	}

	static public void AddNotification(RepeatType rt, string _id, int year, int month, int day, int hour, int min, string title, string desc)
	{
		// The flag is passed as its raw value, so Day becomes 16.
		PlatformHelper.Notifications.AddLocalNotification((UInt32)rt, _id, year, month, day, hour, min, title, desc);
	}
}
