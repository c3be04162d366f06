/*
 * Fills free slots with units on a timer once the profile is loaded. Start subscribes to profile
 * messages, and the first ProfileLoaded runs Init, which starts two coroutines. Timer asks for a
 * plain unit after each level-dependent interval, but only once the tutorial is far enough along.
 * QueueTick works through the queue of requests every 0.667 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class CaseGenerator : StaticBehaviour, ICaseGenerator
	{
		private ReferenceSettingsLevelHelper settingsLevelHelper;
		private ReferenceRandomBonuses settingsRandomBonuses;

		private DataSlots slots;

		private List<int> unitsQueue;

		private ReferenceUnits units;

		private DataTutorial dataTutorial;

		[SerializeField]
		private int minTutorialStep = 6;

		private bool inited = false;

		public override StaticType StaticType
		{
			get { return StaticType.CaseGenerator; }
		}

		public override string Description
		{
			get { return "[StaticPattern] " + name; }
			set { name = value; }
		}

		public override void Reaction(Message message, object[] parameters)
		{
			switch (message)
			{
				case Message.ProfileLoaded:
					Init();
					break;
			}
		}

		private void Start()
		{
			ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
		}

		protected override void OnDestroy()
		{
			ExtensionsBase.RemoveSubscriber(StaticType.ProfileCommon, this);
			base.OnDestroy();
		}

		private void Init()
		{
			// ProfileLoaded can arrive more than once; without this guard each arrival would start
			// another pair of coroutines.
			if(inited)
				return;
			
			settingsRandomBonuses = ExtensionsBase.GetRefs<ReferenceRandomBonuses>(ReferenceType.RandomBonuses);
			settingsLevelHelper = new ReferenceSettingsLevelHelper();
			dataTutorial = ExtensionsBase.GetData<DataTutorial>(ReferenceType.Tutorials, "tutorials.main");

			StartCoroutine(Timer());
			StartCoroutine(QueueTick());

			inited = true;
			
			Debug.LogWarningFormat("Case generator inited!");
        }

		private IEnumerator Timer()
		{
			// This runs inside StartCoroutine before the first yield, so units and slots are set
			// before QueueTick ever calls Generate.
			units = ExtensionsBase.Instance<IReferencesContainer>(StaticType.ReferencesContainer).GetRefs<ReferenceUnits>(ReferenceType.Units);
			slots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);

			while(true)
			{
				yield return new WaitForSeconds(settingsLevelHelper.CurrentSettings.UsualTimer);
				
				// Nothing is queued until the tutorial step reaches minTutorialStep (6 by
				// default), but the wait still repeats.
				if(minTutorialStep > dataTutorial.Step)
					continue;
				
				AddToQueue(0);
			}
		}

		private IEnumerator QueueTick()
		{
			while(true)
			{
				yield return new WaitForSeconds(0.667f);

				if(unitsQueue == null || unitsQueue.Count <= 0)
					continue;

				// A head entry of 1 means a golden box. The entry is removed only when Generate
				// returns true, so a failed attempt, such as having no free slot, is retried on
				// the next tick.
				if(Generate(units.ItemsByLevel, unitsQueue[0] == 1))
					unitsQueue.RemoveAt(0);
			}
		}

		/// <summary>
		/// Bypasses the queue and ignores whether a unit was placed.
		/// </summary>
		public void Generate()
		{
			Generate(units.ItemsByLevel, false);
		}

		private bool Generate(Dictionary<long, ReferenceUnit> unitsDictionary, bool goldenBox)
		{
			if(!settingsLevelHelper.CurrentSettings.GeneratorEnabled)
				return false;
			
			CaseItemGenerationSettings caseGeneratorSettings = settingsLevelHelper.CurrentSettings.Generate(goldenBox);

			// Returning true here makes QueueTick drop the entry instead of retrying a roll that
			// produced no case.
			if(caseGeneratorSettings == null)
			{
				Debug.LogError("Case is null!");
				return true;
			}

			DataSlot slot = slots.GetFree();
			if(slot != null)
			{
				ReferenceUnit unit = null;
				if(unitsDictionary.TryGetValue(caseGeneratorSettings.Level, out unit))
				{
					slot.SetUnit(unit.Id, goldenBox ? UnitAction.OpenTimed : UnitAction.Free);
					return true;
				}
			}

			// False means the generator is disabled, no slot is free, or no unit exists for the
			// rolled level, so the caller keeps the request.
			return false;
		}

		public void AddToQueue(int unitType)
		{
			if(unitsQueue == null)
				unitsQueue = new List<int>();

			// Plain requests (0) are merged: a new one is added only when the queue is empty, so
			// timer ticks do not pile up. Golden requests (1) are always appended, and any other
			// value is ignored.
			switch (unitType)
			{
				case 0:
					if(unitsQueue.Count == 0)
						unitsQueue.Add(unitType);
					break;
				case 1:
					unitsQueue.Add(unitType);
					break;
			}
		}
	}
}
