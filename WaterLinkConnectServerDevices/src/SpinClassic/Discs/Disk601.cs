/*
 * Uses the same three-wedge tick schedule as Disk501. Tick 1 records per-wedge readings and ticks
 * 2 and 5 change the spin. At tick 15, each wedge whose readings crossed the 0.8 and 0.15
 * thresholds reports free chlorine, pHavg and alkalinity instead of total chlorine. State passes
 * from tick 1 to tick 15 through wedges, and the spin is set to 0 after the last scan.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
	public class Disk601 : SpinDisk
	{
		public Disk601()
		{
			length = 16;
		}
		
		/// <summary>
		/// Keeps each wedge's tick-1 values for the tick-15 comparison. Its length of 3 fixes the
		/// loop count.
		/// </summary>
		protected Wedge[] wedges = new Wedge[3];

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
					// A wedge qualifies if its 428+568 sum crossed upward past 0.8. It also
					// qualifies if its 635 value fell below 0.15 from above it while the earlier
					// sum exceeded 0.8.
					if (wedges[i].A428A568 < .8 && abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]) > .8 || wedges[i].A635 > 0.15 && abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) < 0.15 && wedges[i].A428A568 > 0.8)
					{
						var pHData = new Dictionary<int, double[]>(4)
						{
							{ 40, new[]{6.22949,  4.83038, -4.0049,  1.34407}},
							{ 80, new[]{6.28081,  2.9239,  -1.15137, 0.19121}},
							{120, new[]{6.23477,  3.23593, -1.78586, 0.46703}},
							{200, new[]{6.29424,  2.80984, -1.4919,  0.41843}}
						};

						// The free chlorine coefficients and flag depend on CurrentSample. Values
						// other than 0 to 2 add no chlorine result.
						switch (CurrentSample)
						{
							case 0:
								results.Add(runFCLTest((i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0.0078638D, 3.7568D, 0.67645D, 0.40245D },
									false, 0));
								break;
							case 1:
								results.Add(runFCLTest((i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0.0078638D, 3.7568D, 0.67645D, 0.40245D },
									false, 0));
								break;
							case 2:
								results.Add(runFCLTest((i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0.037128D, 14.159D, -1.0963D, 0.55932D },
									true, 0));
								break;
						}

						// Alkalinity is read at position i*4+3, which other wedge discs use for
						// total chlorine. For wedge 0 that is 3.
						var alkResult = runALKTest((i * 4 + 3), (i * 4 + 4), new[] { -25.57D, 506.3D, -728.7D, 452D }, 0);

						// pHavg needs alkResult.Value, so it is added before the alkalinity result
						// it depends on.
						results.Add(runpHavgTest((i * 4 + 1), (i * 4 + 4), pHData, alkResult.Value, 0));

						results.Add(alkResult);
					}
				}
				Meter.set_spin_speed(0);
			}
		}
	}
}
