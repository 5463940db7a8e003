/*
 * Pairs a task config row with two int id lists, showOnes and showTwos, that the scene helpers
 * turn into NPC texture paths.
 */
using System.Collections.Generic;
using Network.Messages;
using Common;

namespace PelnoTra
{
	public class TaskItem
	{
		public  Database.Cfgtask_new task;
		public  List<int> showOnes;
		public  List<int> showTwos;

		public TaskItem(Database.Cfgtask_new task,List<int> showOnes,List<int> showTwos)
		{
			this.task = task;
			this.showOnes = showOnes;
			this.showTwos = showTwos;
		}
	}
}
