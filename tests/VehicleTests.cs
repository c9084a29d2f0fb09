/*
 * Starts a solo game from a written prefs file next to a parked car, then drives it with typed
 * keys, pads and taps. The checks cover seats, the fuel text, cameras, lights and the car's
 * rigidbody. ByACar writes a fresh prefs file each time, so every test starts from the same place
 * with a chosen amount of fuel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Vehicles: enter as driver or passenger, drive with fuel, headlights, car camera, leave.</summary>
	public class VehicleTests
	{
		/// <summary>A solo game resumed at (-60, 40) facing north with this much fuel, and car 0 parked 6 m ahead.</summary>
		static Play ByACar(int fuel, params string[] saved)
		{
			string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
			// Keys and values alternate; the saved pairs are appended after these defaults, and
			// the integer division below drops an unpaired last entry.
			string[] prefs = { "ppgopos", "1", "ppgophealth", "1000", "ppgopx", "-60", "ppgopz", "40", "ppfuel", fuel.ToString() };
			prefs = prefs.Concat(saved).ToArray();
			// Each line holds one key and its value, separated by a tab: ten entries give five
			// lines.
			File.WriteAllLines(path, Enumerable.Range(0, prefs.Length / 2).Select(i => prefs[2 * i] + "\t" + prefs[2 * i + 1]));
			var play = new Play(path);
			play.Do("frames 5", "tap btnMenuSolo", "tap btnSolo", "frames 90");
			// Same x as the player, z 46 against 40, and the identity rotation facing +z put the
			// car 6 m ahead.
			VehicleMan.instance.moveCar(0, new Vector3(-60, 0, 46), Quaternion.identity);
			return play;
		}

		static Transform Player => LocalPlayerMove.Instance.transform;
		static Transform Car => VehicleMan.instance.cars[0];
		static GameManager Gm => Play.Find<GameManager>("GameManager");
		static bool Shown(string button) => Play.Find<UnityEngine.UI.Button>(button).gameObject.activeInHierarchy;
		const string Fuel = "UI/Menus/PlayerHUD/fuelContainer/gasText";

		[Fact]
		public void WalkUpDriveBurnFuelLightsCameraAndLeave()
		{
			var play = ByACar(1);
			// Six metres away the button is hidden; 30 frames of W bring the player close enough.
			Assert.False(Shown("BtnVehicle"));
			play.Do("key W 30", "tap BtnVehicle");
			Assert.Same(VehicleMan.instance.carDriverSeats[0], Player.parent);
			Assert.Equal(Gm.cameraCar.GetComponent<Camera>(), Camera.main);
			Assert.Equal("1", play.Value(Fuel));
			play.Do("pad movePad 0 1 30", "pad lookPad 1 0 30");
			Assert.InRange(Car.eulerAngles.y, 5f, 30f);
			// With a single unit of fuel, the long drive passes z 150 and empties the tank.
			play.Do("pad movePad 0 1 300");
			Assert.True(Car.position.z > 150f);
			Assert.Equal("0", play.Value(Fuel));
			// with the tank empty the pedal only coughs
			float speed = Car.GetComponent<Rigidbody>().velocity.magnitude;
			play.Do("pad movePad 0 1 10");
			Assert.Contains("VehicleMan/vehicleBuggy1: playing nofuel", play.Show());
			Assert.True(Car.GetComponent<Rigidbody>().velocity.magnitude < speed);
			play.Do("tap BtnHeadLights");
			Assert.True(Car.GetComponent<carEffects>().lights.activeSelf);
			play.Do("tap BtnCam");
			Assert.Same(Car.Find("camFP"), Gm.cameraCar.transform.parent);
			play.Do("tap BtnVehicle");
			Assert.Null(Player.parent);
			Assert.True((Car.Find("outPositionDriver").position - Player.position).magnitude < 0.01f);
			Assert.Equal(Vector3.zero, Car.GetComponent<Rigidbody>().velocity);
			Assert.False(Car.GetComponent<carEffects>().lights.activeSelf);
			Assert.Equal("", VehicleMan.instance.localDriverState);
			Vector3 at = Player.position;
			play.Do("key W 15");
			Assert.True((Player.position - at).magnitude > 1.5f);
		}

		[Fact]
		public void ATakenDriversSeatGivesThePassengersSeatAndAFullCarNone()
		{
			var play = ByACar(5);
			// An object tagged Player and parented to the driver's seat counts as someone sitting
			// there.
			GameObject other = new GameObject("playerID2") { tag = "Player" };
			other.transform.SetParent(VehicleMan.instance.carDriverSeats[0], false);
			play.Do("key W 30", "tap BtnVehicle");
			Assert.Same(VehicleMan.instance.carPassengerSeats[0], Player.parent);
			Assert.Equal("passenger", VehicleMan.instance.localDriverState);
			play.Do("pad movePad 0 1 30");
			// As a passenger, the pad neither moves the car nor burns fuel.
			Assert.Equal(46f, Car.position.z);
			Assert.Equal(5, aa.instance.ppfuel);
			play.Do("tap BtnVehicle");
			Assert.True((Car.Find("outPositionPassenger").position - Player.position).magnitude < 0.01f);
			// Now both seats are taken, so the tap leaves the player standing while the button
			// stays shown.
			new GameObject("playerID3") { tag = "Player" }.transform.SetParent(VehicleMan.instance.carPassengerSeats[0], false);
			play.Do("key A 20", "tap BtnVehicle");
			Assert.True(Shown("BtnVehicle"));
			Assert.Null(Player.parent);
			Assert.False(Gm.incar);
		}

		[Fact]
		public void DyingAtTheWheelLeavesTheCarAndShowsTheDeathScreen()
		{
			// Health 30 and food 0.01 are expected to let hunger kill within the 150 frames spent
			// in the car.
			var play = ByACar(5, "ppgophealth", "30", "ppgofood", "0.01");
			play.Do("key W 30", "tap BtnVehicle", "frames 150");
			Assert.Equal("KILLED BY HUNGER", Gm.dieReason);
			Assert.Null(Player.parent);
			Assert.Equal(UI_Menu.MenuType.Death, UI.Instance.ActiveMenu.Type);
			Assert.Equal(Gm.cameraDie.GetComponent<Camera>(), Camera.main);
		}
	}
}
