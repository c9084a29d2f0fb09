// Part of the host program that plays the engine's part: the vehicles' share of scene "testmain2": VehicleMan
// with its cars and boats, their seats and the car camera.
using System;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using static Host.Build;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>VehicleMan's seat messages name five vehicles (carplayers[0..4]): three cars, then two boats.</summary>
		static readonly string[] vehicleNames = { "vehicleBuggy1", "vehicleBuggy2", "vehicleJeep", "vehicleBoat1", "vehicleBoat2" };

		static void Vehicles(Parts s)
		{
			s.CameraCar.AddComponent<SmoothFollowCar>();
			GameObject vm = Obj("VehicleMan", (Transform)null, typeof(PhotonView));
			var cars = new Transform[vehicleNames.Length];
			Transform[] driver = new Transform[cars.Length], passenger = new Transform[cars.Length], outDriver = new Transform[cars.Length],
				outPassenger = new Transform[cars.Length], focusTP = new Transform[cars.Length], focusFP = new Transform[cars.Length];
			for (int i = 0; i < cars.Length; i++)
			{
				GameObject car = Vehicle(vehicleNames[i], vm, i >= 3);
				Transform T(string name) => car.transform.Find(name);
				cars[i] = car.transform;
				driver[i] = T("driverSeat"); passenger[i] = T("passengerSeat"); outDriver[i] = T("outPositionDriver");
				outPassenger[i] = T("outPositionPassenger"); focusTP[i] = T("focusTP"); focusFP[i] = T("focusFP");
			}
			Add<VehicleMan>(vm, v =>
			{
				v.cars = cars;
				v.carDriverSeats = driver; v.carPassengerSeats = passenger; v.outPositionDriver = outDriver; v.outPositionPassenger = outPassenger;
				v.carsFocusTP = focusTP; v.carsFocusFP = focusFP;
			});
			s.Roots.Add(vm);
		}

		/// <summary>A car (or boat): body, drive, effects, the trigger that offers the seats, seats, out positions and camera mounts.</summary>
		static GameObject Vehicle(string name, GameObject parent, bool boat)
		{
			GameObject car = Obj(name, parent, typeof(Rigidbody), typeof(BoxCollider));
			car.layer = LayerMask.NameToLayer("vehicle");
			BoxCollider body = car.GetComponent<BoxCollider>();
			body.size = new Vector3(2f, 1.5f, 4f);
			body.center = new Vector3(0, 0.75f, 0);
			car.GetComponent<Rigidbody>().mass = 1000f;
			car.GetComponent<Rigidbody>().useGravity = !boat;	// a boat rides on the sea where it spawns
			Add<CarController>(car, c => c.IsActuallyBoat = boat);
			Add<CarUserControl>(car).enabled = false;
			foreach (string sound in new[] { "motor", "nofuel" })
			{
				AudioSource a = car.AddComponent<AudioSource>();
				a.playOnAwake = false;
				a.loop = sound == "motor";
				a.clip = new AudioClip { name = sound };
			}
			GameObject trigger = Obj(name, car, typeof(BoxCollider));
			trigger.tag = "car";
			BoxCollider t = trigger.GetComponent<BoxCollider>();
			t.isTrigger = true;
			t.size = new Vector3(5f, boat ? 5f : 2f, 6f);	// a boat's reaches down to a player wading on the sea floor
			t.center = new Vector3(0, boat ? -0.5f : 1f, 0);
			GameObject At(string n, float x, float y, float z, params Type[] c) { GameObject g = Obj(n, car, c); g.transform.localPosition = new Vector3(x, y, z); return g; }
			At("driverSeat", -0.4f, 0.5f, 0f); At("passengerSeat", 0.4f, 0.5f, boat ? -1f : 0f);
			At("outPositionDriver", -3.5f, 0f, 0f); At("outPositionPassenger", 3.5f, 0f, 0f);
			At("focusTP", 0f, 1.5f, 0f); At("focusFP", -0.4f, 1.6f, 0.3f); At("camFP", -0.4f, 1.6f, 0.3f);
			carEffects fx = Add<carEffects>(car, e =>
			{
				e.lights = At("lights", 0f, 0.8f, 2f);
				e.leftSmoke = At("leftSmoke", -0.5f, 0.3f, -2f, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
				e.rightSmoke = At("rightSmoke", 0.5f, 0.3f, -2f, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
				if (boat) return;
				e.wheelFrontLeft = At("wheelFrontLeft", -0.9f, 0.4f, 1.3f).transform; e.wheelFrontRight = At("wheelFrontRight", 0.9f, 0.4f, 1.3f).transform;
				e.wheelBackLeft = At("wheelBackLeft", -0.9f, 0.4f, -1.3f).transform; e.wheelBackRight = At("wheelBackRight", 0.9f, 0.4f, -1.3f).transform;
			});
			if (!boat)
				foreach (Transform wheel in new[] { fx.wheelFrontLeft, fx.wheelFrontRight, fx.wheelBackLeft, fx.wheelBackRight })
				{
					Vector3 p = wheel.localPosition;
					Add<Suspension>(At("suspension" + wheel.name.Substring(5), p.x, p.y + 0.2f, p.z), u => u.wheel = wheel.gameObject);
					if (p.z > 0) Add<Mudguard>(At("mudguard" + wheel.name.Substring(5), p.x, p.y + 0.3f, p.z), m => m.carController = car.GetComponent<CarController>());
				}
			return car;
		}
	}
}
