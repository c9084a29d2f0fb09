// Part of the host program that plays the engine's part: the vehicles' share of scene "testmain2": VehicleMan
// with its cars and boats, their seats and the car camera.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class GameScene
	{
		static void Vehicles(Parts s)
		{
			s.CameraCar.AddComponent<SmoothFollowCar>();
			GameObject vm = Obj("VehicleMan", (Transform)null, typeof(PhotonView));
			Add<VehicleMan>(vm, v =>
			{
				v.cars = new Transform[0];
				v.carDriverSeats = v.carPassengerSeats = v.outPositionDriver = v.outPositionPassenger = v.carsFocusTP = v.carsFocusFP = new Transform[0];
			});
			s.Roots.Add(vm);
		}
	}
}
