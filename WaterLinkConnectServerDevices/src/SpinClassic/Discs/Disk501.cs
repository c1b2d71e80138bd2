/*
 * Tests three wedges of one disc for chlorine and pH. Tick 1 scans at spin 300 and stores
 * per-wedge readings in wedges. Ticks 2 and 5 raise the spin to 3500 and drop it back to 300. Tick
 * 15 scans again and compares each wedge with its tick-1 readings. Wedges whose readings crossed
 * the thresholds get CurrentSample-specific chlorine results plus pH. Because wedges carries state
 * across ticks, tick 1 must run before tick 15.
 */
using AllaTec.UniversalTestFactorCodes;
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
	public class Disk501 : SpinDisk
	{
		/// <summary>
		/// Holds one tick-1 reading set per wedge. Its Length sets how many wedges both loops
		/// visit.
		/// </summary>
		protected Wedge[] wedges = new Wedge[3];

		public Disk501()
		{
			length = 16;
		}

		public override void runTestSeries(int tick, List<TestResult> results)
		{
			if (tick == 0)
			{
				Meter.set_spin_speed(300);
			}
			else if (1 == tick)
			{
				RawCounts = Meter.run_scan();

				for (var i = 0; i < wedges.Length; i++)
				{
					// Wedge i is read at positions i*4+1 and i*4+4, so wedge 1 uses 5 and 8. The
					// stored values are the sum over keys 428 and 568 and the key-635 value.
					wedges[i].A428A568 = abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]);

					wedges[i].A635 = abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]);
				}
			}
			else if (2 == tick)
			{
				Meter.set_spin_speed(3500);
			}
			else if (5 == tick)
			{
				Meter.set_spin_speed(300);
			}
			else if (15 == tick)
			{
				RawCounts = Meter.run_scan();

				for (var i = 0; i < wedges.Length; i++)
				{
					// Because && binds tighter than ||, a wedge qualifies in either of two cases.
					// Its 428+568 sum rose from below 0.8 to above 0.8, for example 0.5 at tick 1
					// and 1.2 now. Or its 635 value fell from above 0.15 to below 0.15 while its
					// tick-1 sum was above 0.8.
					if (wedges[i].A428A568 < .8 && abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]) > .8 || wedges[i].A635 > 0.15 && abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) < 0.15 && wedges[i].A428A568 > 0.8)
					{
						var tr = new TestResult();

						var combined = new TestResult();
						
						// Samples 0 and 1 give free, total and combined chlorine. Sample 2 gives
						// only free chlorine, with other coefficients and true as the flag. Any
						// other value adds only pH.
						switch (CurrentSample)
						{
							case 0:
								var fc0 = runFCLTest(
									(i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0.0078638D, 3.7568D, 0.67645D, 0.40245D },
									false, 0);
								var tc0 = runTCLTest((i * 4 + 3), (i * 4 + 4),
									new[]
									{ -0.11627D, 3.8137D, 0.19298D, 0.32262D },
									fc0.Value,
									true, 0);
								results.Add(fc0);
								results.Add(tc0);
								// Combined chlorine is total minus free, so 3.0 total and 2.5 free
								// give 0.5 ppm.
								results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Decimals = 2, Value = tc0.Value - fc0.Value, State = "=", Units = "ppm" });
								break;
							case 1:
								var fc1 = runFCLTest(
									(i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0.0078638D, 3.7568D, 0.67645D, 0.40245D },
									false, 0);
								var tc1 = runTCLTest((i * 4 + 3), (i * 4 + 4),
									new[]
									{ -0.11627D, 3.8137D, 0.19298D, 0.32262D },
									fc1.Value,
									true, 0);
								results.Add(fc1);
								results.Add(tc1);
								results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Decimals = 2, Value = tc1.Value - fc1.Value, State = "=", Units = "ppm" });
								break;
							case 2:
								var fc2 = runFCLTest(
									(i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0.037128D, 14.159D, -1.0963D, 0.55932D },
									true, 0);
								results.Add(fc2);
								break;
						}
						results.Add(runpHTest((i * 4 + 1), (i * 4 + 4), new[] { 6.23477D, 3.23593D, -1.78586D, 0.46703D }));
					}

				}
				Meter.set_spin_speed(0);
			}
		}
	}
}
