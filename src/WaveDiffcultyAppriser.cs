/*
 * Holds difficulty data for each level, computed once and read when that level is played. Unity
 * does not serialize Dictionary or SortedList, so each LevelDiffcultyData property pairs a private
 * cache with serialized helper lists. Setters flatten the value into those lists, and getters
 * rebuild the cache on first read. Older single-set fields (serializableTimes,
 * _serializedPositions, EndTime) are carried into the newer form, keyed by start wave, under key
 * 1. This happens when a newer getter finds its own list empty. SetLevelInfo writes by 1-based
 * level, and HasLevelTimes reads the older times form.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// класс для расчёта коэффициентов сложности уровней, сделав это один раз для всех уровней остаётся только хранить их, потом читать при игре на этом уровне
/// </summary>
[CreateAssetMenu(fileName = "WaveDiffcultyAppriser", menuName = "CreateWaveDifucltiAppriser")]
public class WaveDiffcultyAppriser : ScriptableObject
{
	/// <summary>
	/// One record per level. The public float arrays are read per wave, and Calculate derives
	/// WaveHPS and sizes WaveDiffculty from them.
	/// </summary>
	[System.Serializable]
	public class LevelDiffcultyData
	{
		#region Serialized Data
		
		/// <summary>
		/// The older single-set form. AllTimes reads it, and TimesArray falls back to it.
		/// </summary>
		[SerializeField] private List<HelperClass2> serializableTimes;
		
		/// <summary>
		/// The newer form: one TimesContainer per start wave.
		/// </summary>
		[SerializeField]
		private List<TimesContainer> newSerializableTimes;
		[SerializeField] private List<HelperClass3> _serializedPositions;
		[SerializeField]
		private List<PositionsContainer> newSerializedPositions;

		[SerializeField] private List<EndTimesContainer> newSerializedEndTimes;
		#endregion
		
		#region propertyFields
		/// <summary>
		/// These caches are private and have no SerializeField, so they are null after load until a
		/// getter rebuilds them.
		/// </summary>
		private SortedList<int, List<Dictionary<string, List<float>>>> _timesArray;
		private List<Dictionary<string, List<float>>> _allTimes;
		private Dictionary<float, Vector2> _mapedPositions;
		private SortedList<int, Dictionary<float, Vector2>> _positionsArray;
		#endregion
		
		// тут храняться все времена спавна юнитов по ключу из имени юнита
		public float[] SpawnTime;
		// просто конечное время
		public float EndTime;

		private SortedList<int, float> _endTimes;

		// уровень звездарда
		public int   Level;
		// длина прохождения звездарда
		public float WalkLength;
		// скорости волн
		public float[] WaveSpeed;
		// время сколько надо на убийство юнита почти без урона
		public float[] WaveKillTime;
		// максимум хп юнита
		public float[] WaveHp;
		// относительная плотность (все проценты сложения дают 100%)
		public float[] WaveRelativeDensity;
		// то же что и WaveKillTime тольк только не яассно
		public float[] WaveHPS;
		// золотишко 
		public float[] WaveGold;
		// коэфициент сложности
		public float[] WaveDiffculty;

		// заплатка для того чтобы выдрать волны из юнита 
		public SortedList<int, List<Dictionary<string, List<float>>>> TimesArray
		{
			// There are three cases. A filled cache is returned as it is. A non-empty
			// newSerializableTimes is rebuilt into wave groups. Otherwise AllTimes is wrapped
			// under key 1. If both sources are empty, the getter returns null.
			get
			{
				if (_timesArray == null)
				{
					if(newSerializableTimes == null || newSerializableTimes.Count == 0)
						if ((AllTimes == null) || (AllTimes.Count == 0))
						{
							Debug.LogError("oops for level: " + Level);
						}
						else
						{
							Debug.LogError("hello");
							_timesArray = new SortedList<int, List<Dictionary<string, List<float>>>>();
							_timesArray.Add(1, AllTimes);
							// Assigning through the setter keeps the cache and also fills
							// newSerializableTimes, so the migrated data reaches the serialized
							// list.
							TimesArray = _timesArray; // serialize
						}
					else
					{
						Debug.LogError("try to init through deserialization !1");
						_timesArray = new SortedList<int, List<Dictionary<string, List<float>>>>();
						foreach (var times in newSerializableTimes)
						{
							List<Dictionary<string, List<float>>> timesList = 
								new List<Dictionary<string, List<float>>>();
							// SortedList.Add throws ArgumentException on a repeated startWave, and
							// Dictionary.Add at 459 throws on a repeated unit name.
							_timesArray.Add(times.startWave, timesList);
							foreach (var helperClass2 in times.serializableTimes)
							{
								Dictionary<string, List<float>> tempTimes = new Dictionary<string, List<float>>();
								foreach (var helperClass in helperClass2.mList)
								{
									tempTimes.Add(helperClass.name, helperClass.times);
								}
								timesList.Add(tempTimes);
							}
						}
					}
				}
				else Debug.LogError("_TimesArray is not null");
				return _timesArray;
			}
			// Flattens each wave group into a TimesContainer. A null or empty value leaves
			// newSerializableTimes untouched.
			set
			{
				_timesArray = value;
				if (_timesArray != null && _timesArray.Count != 0 )
				{
					newSerializableTimes = new List<TimesContainer>();
					foreach (var times in _timesArray)
					{
						Debug.LogError("setting some shit and some more");
						TimesContainer tempCont = new TimesContainer();
						newSerializableTimes.Add(tempCont);
						tempCont.startWave = times.Key;
						tempCont.serializableTimes = new List<HelperClass2>();
						foreach (var allTimes in times.Value)
						{
							var temporaryAttributer = new HelperClass2();
							temporaryAttributer.mList = new List<HelperClass>();
							foreach (var name in allTimes.Keys)
							{
								// The HelperClass keeps the same List<float> instance, not a copy,
								// so later edits to that list show in both places.
								temporaryAttributer.mList.Add(new HelperClass(name, allTimes[name]));
							}
							tempCont.serializableTimes.Add(temporaryAttributer);
						}
					}
				}
			}
		}

		/// <summary>
		/// The serializable form of one dictionary entry: a unit name and its spawn times.
		/// </summary>
		[System.Serializable]
		private class HelperClass
		{
			public string name;
			public List<float> times;

			public HelperClass(string name, List<float> times)
			{
				this.name = name;
				this.times = times;
			}
		}
		
		/// <summary>
		/// One whole dictionary, stored as a list of entries.
		/// </summary>
		[System.Serializable]
		private class HelperClass2
		{
			public List<HelperClass> mList;
		}

		/// <summary>
		/// One wave group, keyed by the wave it starts at.
		/// </summary>
		[System.Serializable]
		private class TimesContainer
		{
			public int startWave;
			public List<HelperClass2> serializableTimes;
		}

		public List<Dictionary<string, List<float>>> AllTimes // заплатка #2 
		{
			// Rebuilds the cache only when serializableTimes is non-empty. A null
			// serializableTimes logs and returns null, and an empty one returns null silently.
			get
			{
				if (_allTimes == null && serializableTimes == null)
				{
					Debug.LogError("oops for level: " + Level);
				}
				if (_allTimes == null && serializableTimes != null && serializableTimes.Count != 0)
				{
					_allTimes = new List<Dictionary<string, List<float>>>();
					foreach (var helperClass2 in serializableTimes)
					{
						Dictionary<string, List<float>> temporaryAttributer = new Dictionary<string, List<float>>();
						foreach (var helperClass in helperClass2.mList)
						{
							temporaryAttributer.Add(helperClass.name, helperClass.times);
						}
						_allTimes.Add(temporaryAttributer);
					}
				}

				return _allTimes;
			}
			// Writes serializableTimes and then nulls the cache, so the next read rebuilds new
			// dictionaries over the same lists. A null value leaves serializableTimes unchanged.
			set
			{
				_allTimes = value;
				if (_allTimes != null)
				{
					serializableTimes = new List<HelperClass2>();
					foreach (var allTimes in _allTimes)
					{
						var temporaryAttributer = new HelperClass2();
						temporaryAttributer.mList = new List<HelperClass>();
						foreach (var name in allTimes.Keys)
						{
							temporaryAttributer.mList.Add(new HelperClass(name, allTimes[name]));
						}
						serializableTimes.Add(temporaryAttributer);
					}
				}

				_allTimes = null;
				
			}
		}
 
		public Dictionary<float, Vector2> MapedPositions // заплатка #3
		{
			// Maps spawn time to position. An empty serialized list returns null, and repeated
			// times throw on Add.
			get
			{
				if (_mapedPositions == null && _serializedPositions != null)
				{
					if (_serializedPositions.Count != 0)
					{
						_mapedPositions = new Dictionary<float, Vector2>();
						foreach (var helperClass1 in _serializedPositions)
						{
							_mapedPositions.Add(helperClass1.time, helperClass1.position);
						}
					}
				}
				return _mapedPositions;
			}
			// A null value also clears _serializedPositions.
			set
			{
				_mapedPositions = value;
				if (_mapedPositions != null)
				{
					_serializedPositions = new List<HelperClass3>();
					foreach (var pair in _mapedPositions)
					{
						_serializedPositions.Add(new HelperClass3(pair.Key, pair.Value));
					}
				}
				else
				{
					_serializedPositions = null;
				}
			}
		}
		
		/// <summary>
		/// A serializable time and position pair, used by both the older and newer position forms.
		/// </summary>
		[System.Serializable]
		private class HelperClass3
		{
			public float time;
			public Vector2 position;

			// младшие версия это костыляш 
			public HelperClass3(float key, Vector2 value)
			{
				time = key;
				position = value;
			}
		}

		public SortedList<int, Dictionary<float, Vector2>> PositionsArray // уебанская заплатка #4 
		{
			// Follows the same pattern as TimesArray: rebuild from newSerializedPositions when it
			// is filled, otherwise wrap MapedPositions under key 1 and write it through the
			// setter.
			get
			{
				if (_positionsArray  == null)
				{
					if (newSerializedPositions == null || newSerializedPositions.Count == 0)
					{
						if (MapedPositions == null || MapedPositions.Count == 0)
						{
							Debug.LogError("No  positions");
						}
						else
						{
							Debug.LogError("hello");
							_positionsArray = new SortedList<int, Dictionary<float, Vector2>>();
							_positionsArray.Add(1, MapedPositions);
							PositionsArray = _positionsArray; // serialize
						}
					}
					else
					{
						Debug.LogError("try to init through deserialization !1");
						_positionsArray = new SortedList<int, Dictionary<float, Vector2>>();
						foreach (var positionsContainer in newSerializedPositions)
						{
							Dictionary<float, Vector2> temporaryPositionsDictionary = new Dictionary<float, Vector2>();
							foreach (var helperClass3 in positionsContainer._serializedPositions)
							{
								temporaryPositionsDictionary .Add(helperClass3.time, helperClass3.position);
							}
							_positionsArray.Add(positionsContainer.startWave, temporaryPositionsDictionary);
						}
					}
				}
				return _positionsArray;
			}
			// Unlike TimesArray, any non-null value rewrites newSerializedPositions, including an
			// empty one, which gives an empty list.
			set
			{
				_positionsArray = value;
				if (_positionsArray != null)
				{
					newSerializedPositions = new List<PositionsContainer>();
					foreach (var pair in _positionsArray)
					{
						PositionsContainer tempCont = new PositionsContainer();
						newSerializedPositions.Add(tempCont);
						tempCont._serializedPositions = new List<HelperClass3>();
						foreach (var posPair in pair.Value)
						{
							tempCont._serializedPositions.Add(new HelperClass3(posPair.Key, posPair.Value));
						}
						tempCont.startWave = pair.Key;
					}
				}
				else
				{
					_serializedPositions = null;
				}
			}
		}
		
		[System.Serializable]
		private class PositionsContainer
		{
			public int startWave;
			public List<HelperClass3> _serializedPositions;
		}

		public SortedList<int, float> EndTimes
		{
			// When newSerializedEndTimes is empty, a non-zero EndTime is carried over: EndTime 95
			// becomes {1: 95}. With EndTime 0 the getter returns null.
			get
			{
				if (_endTimes == null)
				{
					if (newSerializedEndTimes == null || newSerializedEndTimes.Count == 0)
					{
						if (EndTime != 0) // the fuck is this ... 
						{
							_endTimes = new SortedList<int, float>();
							_endTimes.Add(1, EndTime);
							Debug.LogError("setting _endTimes as in EndTime");
							EndTimes = _endTimes;
						}
					}
					else
					{
						_endTimes = new SortedList<int, float>();
						foreach (var timesContainer in newSerializedEndTimes)
						{
							_endTimes.Add(timesContainer.startWave, timesContainer.EndTime);
						}
					}
				}
				return _endTimes;
			}
			// Like TimesArray, a null or empty value leaves newSerializedEndTimes untouched.
			set
			{
				_endTimes = value;
				if (_endTimes != null && _endTimes.Count > 0)
				{
					newSerializedEndTimes = new List<EndTimesContainer>();
					foreach (var pair in _endTimes)
					{
						EndTimesContainer cont = new EndTimesContainer();
						cont.EndTime = pair.Value;
						cont.startWave = pair.Key;
						newSerializedEndTimes.Add(cont);
					}
				}
			}
		}

		[System.Serializable]
		private class EndTimesContainer
		{
			public int startWave;
			public float EndTime;
		}

		/// <summary>
		/// Computes WaveHPS[i] = WaveHp[i] / WaveKillTime[i]; for example, 200 hp over 4 s gives
		/// 50. WaveKillTime must be at least as long as WaveHp or indexing throws, and a kill time
		/// of 0 gives infinity. WaveDiffculty is reallocated as zeros only when its length differs,
		/// so existing values survive a matching size.
		/// </summary>
		public void Calculate()
		{
			WaveHPS = new float[WaveHp.Length];
			for (int i = 0; i < WaveHPS.Length; i++)
			{
				WaveHPS[i] = WaveHp[i] / WaveKillTime[i];
			}

			if (WaveDiffculty == null || WaveDiffculty.Length != WaveHPS.Length)
				WaveDiffculty = new float[WaveHp.Length];
		}
	}

	/// <summary>
	/// Indexed by level - 1, so level 1 is Data[0].
	/// </summary>
	public LevelDiffcultyData[] Data;

	/// <summary>
	/// The older-form overload. A level outside 1..Data.Length throws IndexOutOfRangeException.
	/// </summary>
	public void SetLevelInfo(int Level, List<Dictionary<string, List<float>>> allTimes, float endTime, Dictionary<float, Vector2> mapedPositions)
	{
		Data[Level - 1].AllTimes = allTimes;
		Data[Level - 1].MapedPositions = mapedPositions;
		Data[Level - 1].EndTime = endTime;
	}
	
	/// <summary>
	/// The newer-form overload. Each setter fills its own serialized list.
	/// </summary>
	public void SetLevelInfo(int level, SortedList<int, List<Dictionary<string, List<float>>>> timesArray, SortedList<int, float> endTimes,
		SortedList<int, Dictionary<float, Vector2>> positionsArray)
	{
		Data[level - 1].TimesArray = timesArray;
		Data[level - 1].PositionsArray = positionsArray;
		Data[level - 1].EndTimes = endTimes;
	}

	/// <summary>
	/// Bounds are checked first, then AllTimes, the older form. A level that holds only TimesArray
	/// data returns false.
	/// </summary>
	public bool HasLevelTimes(int level)
	{
		if (level < 1 || level > Data.Length) return false;
		return Data[level - 1].AllTimes != null && Data[level - 1].AllTimes.Count > 0;
	}
}
