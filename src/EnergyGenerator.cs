/*
 * Keeps the player's energy total, reachable through the static Link. Unit deaths, tower sales and
 * "add_energy" messages add energy scaled by Factor. Wave-availability messages add that wave's
 * unscaled grant, "set_start_energy" replaces the total, and "SetEnergyFactor" changes the scale.
 * Every change goes through UpdateEnergy, which refreshes the view and broadcasts
 * "energy_updated".
 */
using System.Collections.Generic;
using UnityEngine;

public class EnergyGenerator : MonoBehaviour {
	[SerializeField]
	private EnergyGeneratorView view;

	[SerializeField]
	private float _energy = 100;
	[SerializeField]
	public List<int> EnergyPerWave = new List<int>();
	float Factor = 1;

	private int waveLevel;

	/// <summary>
	/// Set in Awake, so the most recently awakened generator is the one others reach.
	/// </summary>
	public static EnergyGenerator Link;

	void Awake() {
		Link = this;

        Messenger<IBaseInfo>.AddListener("Object_Die_Start", DieUnitEvent);
		Messenger<bool, int>.AddListener("force_avaleble_change", NewWaveStart);
		Messenger<bool, int, int>.AddListener("force_avaleble_change_r", NewWaveStartR);
		Messenger<TowerBase>.AddListener("tower_sale", TowerSale);
		Messenger<float>.AddListener("add_energy", AddEnergy);
		
		Messenger<int>.AddListener("set_start_energy", SetStartEnergy);

        Messenger<float>.AddListener("SetEnergyFactor", SetFactor);
    }

    private void SetFactor(float factor)
    {
        Factor = factor;
    }


    private void AddEnergy(float energy) {
		AddEnergy(energy, true);
	}

	/// <summary>
	/// Replaces the total and refreshes with no delta, so no floating label appears.
	/// </summary>
	private void SetStartEnergy(int energy) {
		_energy = energy;
		UpdateEnergy();
	}

	private void TowerSale(TowerBase twBase) {
		if (twBase != null) {
			AddEnergy(twBase.GetSpendEnergy);
		}
	}

	private void NewWaveStartR(bool isAvailiable, int level, int topLevel) {
		// waveLevel holds one past the highest level already paid, so repeats and lower levels pay
		// nothing. For example, level 2 pays EnergyPerWave[2] and sets waveLevel to 3, and a
		// second level-2 message is ignored. A level beyond the list pays nothing but still
		// advances waveLevel.
		if (isAvailiable && waveLevel < level + 1) {
			if (this.EnergyPerWave.Count > level) {
				AddEnergy(this.EnergyPerWave[level], false);
			}
			this.waveLevel = level + 1;
		}
	}

	private void NewWaveStart(bool isAvailiable, int level) {
		if (isAvailiable && waveLevel < level + 1) {
			if (this.EnergyPerWave.Count > level) {
				AddEnergy(this.EnergyPerWave[level], false);
			}
			this.waveLevel = level + 1;
		}
	}

	private void DieUnitEvent(IBaseInfo baseInfo) {
		if (baseInfo == null || !(baseInfo is UnitBase)) return;
		AddEnergy((baseInfo as UnitBase).EnergyCollect);
	}

	private void AddEnergy(float energy, bool useFactor = true) {
		// The same scaled amount goes to the total and to the view. An EnergyCollect of 10 with
		// factor 2 adds 20 and shows "+20".
		_energy += useFactor? energy * Factor : energy;
		UpdateEnergy(useFactor ? energy * Factor : energy);
	}

	public bool CanBuy(float energy) {
		return (_energy >= energy);
	}

	/// <summary>
	/// Deducts only when the total covers the cost and reports whether it did. "EnergySpent"
	/// carries the amount truncated to int, and the negative delta makes the view show a red label.
	/// </summary>
	public bool SpendEnergy(float energy) {
		var canBuy = CanBuy(energy);

		if (canBuy) {
			Messenger<int>.Broadcast("EnergySpent", (int)energy, MessengerMode.DONT_REQUIRE_LISTENER);
			_energy -= energy;
			UpdateEnergy(-1f * energy);
		}

		return canBuy;
	}
	
	void OnDestroy() {
		Messenger<IBaseInfo>.RemoveListener("Object_Die_Start", DieUnitEvent);
		Messenger<bool, int>.RemoveListener("force_avaleble_change", NewWaveStart);
		Messenger<TowerBase>.RemoveListener("tower_sale", TowerSale);
		Messenger<float>.RemoveListener("add_energy", AddEnergy);
		Messenger<int>.RemoveListener("set_start_energy", SetStartEnergy);
		Messenger<bool, int, int>.RemoveListener("force_avaleble_change_r", NewWaveStartR);
        Messenger<float>.RemoveListener("SetEnergyFactor", SetFactor);

    }

    private void UpdateEnergy(float delta = 0) {
		view.UpdateEnergy(_energy, delta);
		Messenger<float>.Broadcast("energy_updated", _energy, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
