using UnityEngine;
using System.Collections.Generic;

namespace CyreLor 
{
	/// <summary>
	/// Эталон квеста
	/// </summary>
	[System.Serializable]
	public abstract class ReferenceQuest : Reference
	{
		/// <summary>
		/// тип квеста
		/// </summary>
		public abstract string QuestType { get;}

		// Requirement
		[SerializeField]
		private RequirementTimeResource requirement;

		// Quest Grades
		[SerializeField]
		private ReferenceQuestGrades grades;
		[SerializeField]
		private QuestSection section = QuestSection.Achievements;
		[SerializeField]
		private bool lowerBetter = false;
		[SerializeField]
		private bool nextGradeOnComlete = false;
		
		// Cache
		private int lastCurrentGrade = -1;
		private ReferenceQuestGrade currentGrade;

		/// <summary>
		/// Конструктор по Dictionary
		/// </summary>
		public ReferenceQuest (System.Collections.Generic.Dictionary<string, object> dictionary) : base (dictionary)
		{
		}
		/// <summary>
		/// Меньшее значение лучше
		/// </summary>
		public bool LowerBetter {
			get {
				return lowerBetter;
			}
		}
		/// <summary>
		/// Текущий уровень
		/// </summary>
		public ReferenceQuestGrade CurrentGrade {
			get {
				// Data.Level is read before the null check on Data below, so a null Data throws
				// here. lastCurrentGrade is never assigned, so the cache is looked up again on
				// every read.
				if (currentGrade == null || lastCurrentGrade != Data.Level) {
					if (grades == null || grades.Items.Count == 0) {
						return null;
					}

					if (Data == null) {
						return null;
					}

					// Returns null when no grade is defined for the current level.
					if (!grades.ItemsByLevel.TryGetValue(Data.Level, out currentGrade)) {
						return null;
					}
				}
				return currentGrade;
			}
		}
		/// <summary>
		/// Следующий уровень
		/// </summary>
		public ReferenceQuestGrade NextGrade {
			get {
				if (grades == null || grades.Items.Count == 0) {
					return null;
				}

				if (Data == null) {
					return null;
				}

				ReferenceQuestGrade nextReq = null;
				// Next grade is the one keyed at Data.Level + 1; null once the last level is
				// reached.
				if (grades.ItemsByLevel.TryGetValue (Data.Level + 1, out nextReq)) {
					return nextReq;
				}
				return null;
			}
		}
		/// <summary>
		/// The current grade's goal is reached, honouring lowerBetter.
		/// </summary>
		private bool GoalReached {
			get {
				return CurrentGrade != null && (lowerBetter ? Data.Amount <= CurrentGrade.Amount : CurrentGrade.Amount <= Data.Amount);
			}
		}
		/// <summary>
		/// Проверить результаты и если достигли - завершить
		/// </summary>
		public virtual void Check() {
			// Completes only a started quest whose current goal is reached.
			if (Data.State == QuestState.Started && GoalReached) {
				Complete ();
			}
		}
		/// <summary>
		/// Завершить
		/// </summary>
		public virtual void Complete() {
			// With nextGradeOnComlete the quest goes straight back to Started at the next level,
			// so Completed is never sent.
			Data.State = QuestState.Completed;
			if (nextGradeOnComlete) {
				Data.State = QuestState.Started;
				Data.Level ++;
			}
			// The state change is sent once, after any level advance.
			Data.Send ();
		}
		/// <summary>
		/// Получить награду
		/// </summary>
		public virtual void GetReward(IPayer payer) {
			// Pays the current grade reward only when its goal is met; with nextGradeOnComlete the
			// grade has already moved on.
			if (GoalReached) {
				CurrentGrade.Reward.Pay (payer, null);
			}
		}
		/// <summary>
		/// Раздел квестов
		/// </summary>
		public QuestSection Section {
			get {
				return section;
			}
		}
		/// <summary>
		/// Данные
		/// </summary>
		public DataQuest Data 
		{
			get {
				return ((DataQuest)base.Data);
			}
		} 
		/// <summary>
		/// Уровни
		/// </summary>
		public ReferenceQuestGrades Grades
		{
			get {
				return grades;
			}
		}
		/// <summary>
		/// Вызывается при создании
		/// </summary>
		public virtual void Init(IPayer payer) {
			// When the requirement is not met, the requirement is updated and progress is reset to
			// zero.
			if (!requirement.Check (payer)) {
				requirement.Update (payer);
				Data.SetAmount (0);
			}
		}
		/// <summary>
		/// Перевести в Dictionary
		/// </summary>
		public override Dictionary<string, object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();

			dictionary ["section"] = (long)section;
			dictionary ["requirement"] = requirement.Serialize();
			dictionary ["grades"] = grades.Serialize ();
			dictionary["questType"] = QuestType;
			// The key is spelled nextGradeOnComplete, unlike the field name; both methods use it.
			dictionary ["nextGradeOnComplete"] = nextGradeOnComlete;
			dictionary ["lowerBetter"] = lowerBetter;
			return dictionary;
		}
		/// <summary>
		/// Загрузить из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
			// lowerBetter is read only when present, otherwise it keeps its current value.
			if (dictionary.ContainsKey ("lowerBetter")) {
				lowerBetter = dictionary.Extract<bool> ("lowerBetter");
			}
			nextGradeOnComlete = dictionary.Extract<bool> ("nextGradeOnComplete");
			section = (QuestSection)dictionary.Extract<long> ("section");

			if (requirement == null) {
				requirement = new RequirementTimeResource (dictionary.Extract<Dictionary<string, object>> ("requirement"));
			} else {
				requirement.Deserealize (dictionary.Extract<Dictionary<string, object>> ("requirement"));
			}	

			if (grades == null) {
				grades = new ReferenceQuestGrades ();
			}
			// Grades load before ids are derived, since the loop needs grade.Level.
			grades.Deserealize (dictionary.Extract<Dictionary<string, object>> ("grades"));
			foreach(ReferenceQuestGrade grade in grades.Items) {
				// Grade ids are derived from the quest id and level, so two grades at one level
				// get the same id.
				grade.Id = Id + ".grades." + grade.Level;
				if (grade.Name.IsNullOrEmpty ()) {
					// Unnamed grades and quests fall back to the per-type description key.
					grade.Name = QuestType + ".description";
				}
			}

			if (Name.IsNullOrEmpty ()) {
				Name = QuestType + ".description";
			}
		}
	}
}
