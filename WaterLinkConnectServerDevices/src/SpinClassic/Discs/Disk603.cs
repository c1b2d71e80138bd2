/*
 * Follows the Disk601 flow of free chlorine, pHavg and alkalinity per qualifying wedge. Its change
 * thresholds are 0.9 instead of 0.8, and its free chlorine coefficients match Disk503. Readings
 * are taken at tick 1 and stored in wedges, then compared at tick 15 after the 3500 spin. The spin
 * is set to 0 once all three wedges are processed.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
	public class Disk603 : SpinDisk
	{
		public Disk603()
		{
			length = 16;
		}
		
		/// <summary>
		/// Carries the tick-1 readings for the three wedges into tick 15.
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
					// For example, a tick-1 sum of 0.7 and a tick-15 sum of 1.0 qualifies. So does
					// a 635 drop from 0.2 to 0.1 when the tick-1 sum was above 0.9.
					if (wedges[i].A428A568 < 0.9 && abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]) > .9 || wedges[i].A635 > 0.15 && abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) < 0.15 && wedges[i].A428A568 > 0.9)
					{
						var pHData = new Dictionary<int, double[]>(4)
						{
							{ 40, new[]{6.22949,  4.83038, -4.0049,  1.34407}},
							{ 80, new[]{6.28081,  2.9239,  -1.15137, 0.19121}},
							{120, new[]{6.23477,  3.23593, -1.78586, 0.46703}},
							{200, new[]{6.29424,  2.80984, -1.4919,  0.41843}}
						};

						// Samples 0 and 1 share coefficients. Sample 2 uses its own coefficients
						// and passes true.
						switch (CurrentSample)
						{
							case 0:
								results.Add(runFCLTest((i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0D, 3.8459D, 1.5838D, 0.40245D },
									false, 0));
								break;
							case 1:
								results.Add(runFCLTest((i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0D, 3.8459D, 1.5838D, 0.40245D },
									false, 0));
								break;
							case 2:
								results.Add(runFCLTest((i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0.087541D, 14.279D, -2.2989D, 1.183D },
									true, 0));
								break;
						}

						// Computed before pHavg because runpHavgTest takes alkResult.Value. For
						// wedge 1 this reads position 7.
						var alkResult = runALKTest((i * 4 + 3), (i * 4 + 4), new[] { -25.57D, 506.3D, -728.7D, 452D }, 0);

						results.Add(runpHavgTest((i * 4 + 1), (i * 4 + 4), pHData, alkResult.Value, 0));

						results.Add(alkResult);
					}
				}
				Meter.set_spin_speed(0);
			}
		}
	}
}
