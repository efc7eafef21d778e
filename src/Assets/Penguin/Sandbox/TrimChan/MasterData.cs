/*
 * Loads card image rows by pairing each line of a fixed card master TSV with the line at the same
 * position in a trim TSV. Each line is kept as two independent Row objects: originalRows holds the
 * last loaded or saved state and editRows holds the working state. Callers read and change edit
 * rows; Save writes the edit rows back to the trim file and makes them the new originals, while
 * Reset and ResetAll copy originals back over edits. Rows are identified by card id plus step
 * string.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Penguin.Sandbox.TrimChan
{
	public class MasterData
	{
		/// <summary>
		/// The card master sits two folders above the Unity project's Assets folder, and only its
		/// first nine columns are read.
		/// </summary>
		private static readonly string MasterDataPath = Application.dataPath + "/../../masterdata/dev/m_card_image.tsv";
		private string trimPath;

		private string header;
		private List<Row> originalRows = new List<Row>();
		private List<Row> editRows = new List<Row>();

		public MasterData(string trimPath)
		{
			this.trimPath = trimPath;
			Load();
		}

		/// <summary>
		/// Takes the key of the original row at index and returns the first edit row with the same
		/// card id and step, or null; index must be within originalRows.
		/// </summary>
		public Row GetRowIndex(int index)
		{
			foreach (var editRow in editRows)
			{
				if (editRow.EqualRow(originalRows[index]))
					return editRow;
			}

			return null;
		}

		public void Load()
		{
			originalRows.Clear();
			editRows.Clear();

			// Both readers advance together, so line N of the trim file is paired with line N of
			// the master; card id and step come from the master line, and only the four rate
			// columns come from the trim line.
			using (var masterDataLoader = new StreamReader(MasterDataPath, false))
			using (var trimLoader = new StreamReader(trimPath, false))
			{
				masterDataLoader.ReadLine(); // ヘッダー的な
				// The trim header is kept so that Save can write it back unchanged.
				header = trimLoader.ReadLine();

				string master;
				while ((master = masterDataLoader.ReadLine()) != null)
				{
					string trim = trimLoader.ReadLine();

					var cardParam = master.Split('\t');
					var trimParam = trim.Split('\t');

					originalRows.Add(Row.CreateData(cardParam, trimParam));
					// CreateData is called twice so that the original and edit rows are separate
					// objects and changing an edit row never touches its original.
					editRows.Add(Row.CreateData(cardParam, trimParam));
				}
			}
		}

		/// <summary>
		/// Writes the header, then one line per edit row in the six-column ToMasterdata form, which
		/// matches the columns CreateData reads back from the trim file. It then rebuilds
		/// originalRows as copies, so later resets return to this saved state.
		/// </summary>
		public void Save()
		{
			originalRows.Clear();
			using (var outputFile = new StreamWriter(trimPath, false))
			{
				outputFile.Write(header + '\n');
				foreach (var editRow in editRows)
				{
					outputFile.Write(editRow.ToMasterdata());
					originalRows.Add(Row.Copy(editRow));
				}
			}
		}

		/// <summary>
		/// Returns the edit row object itself, not a copy, so setting its properties changes the
		/// working state immediately.
		/// </summary>
		public Row GetEditRow(int cardId, string step)
		{
			for (int i = 0; i < editRows.Count; ++i)
			{
				if (editRows[i].CardId == cardId && editRows[i].Step == step)
				{
					return editRows[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Replaces only the first edit row with a matching key; if no row matches, nothing
		/// changes.
		/// </summary>
		public void Edit(int cardId, string step, Row row)
		{
			for (int i = 0; i < editRows.Count; ++i)
			{
				if (editRows[i].CardId == cardId && editRows[i].Step == step)
				{
					editRows[i] = row;
					break;
				}
			}
		}

		/// <summary>
		/// Positions line up between the two lists because both are filled and rebuilt in the same
		/// order.
		/// </summary>
		public void Reset(int rowIndex)
		{
			editRows[rowIndex] = Row.Copy(originalRows[rowIndex]);
		}

		public void ResetAll()
		{
			for (int i = 0; i < editRows.Count; ++i)
				editRows[i] = Row.Copy(originalRows[i]);
		}

		/// <summary>
		/// Searches edit rows first and falls back to the originals only when no edit row has the
		/// key; returns null when neither list has it.
		/// </summary>
		public Row GetRowByCardIdStep(int cardId, string step)
		{
			foreach (var editRow in editRows)
			{
				if (editRow.CardId == cardId && editRow.Step == step)
					return editRow;
			}

			foreach (var editRow in originalRows)
			{
				if (editRow.CardId == cardId && editRow.Step == step)
					return editRow;
			}
			return null;
		}

		/// <summary>
		/// One card image entry: id, step and seven asset paths come from the master, and the four
		/// rate integers come from the trim file. TrimChan reads each rate as the real value times
		/// 10000.
		/// </summary>
		public class Row
		{
			public Row(int card_id, string step, string thumbnail_small_asset_path,
					   string thumbnail_small_background_asset_path, string card_asset_path,
					   string background_asset_path, string card_small_asset_path,
					   string card_small_background_asset_path, string idol_asset_path,
					   int offset_x_to_fix_rate, int offset_y_to_fix_rate,
					   int scale_to_fix_rate, int degree_to_fix_rate)
			{
				CardId = card_id;
				Step = step;
				ThumbnailSmallAssetPath = thumbnail_small_asset_path;
				ThumbnailSmallBackgroundAssetPath = thumbnail_small_background_asset_path;
				CardAssetPath = card_asset_path;
				BackgroundAssetsPath = background_asset_path;
				CardSmallAssetPath = card_small_asset_path;
				CardSmallBackgroundAssetPath = card_small_background_asset_path;
				IdolAssetPath = idol_asset_path;
				OffsetXToFixRate = offset_x_to_fix_rate;
				OffsetYToFixRate = offset_y_to_fix_rate;
				ScaleToFixRate = scale_to_fix_rate;
				DegreeToFixRate = degree_to_fix_rate;
			}


			public int CardId { get; private set; }
			public string Step { get; private set; }
			public string ThumbnailSmallAssetPath { get; set; }
			public string ThumbnailSmallBackgroundAssetPath { get; set; }
			public string CardAssetPath { get; set; }
			public string BackgroundAssetsPath { get; set; }
			public string CardSmallAssetPath { get; set; }
			public string CardSmallBackgroundAssetPath { get; set; }
			public string IdolAssetPath { get; set; }
			public int OffsetXToFixRate { get; set; }
			public int OffsetYToFixRate { get; set; }
			public int ScaleToFixRate { get; set; }
			public int DegreeToFixRate { get; set; }

			public static Row Copy(Row original)
			{
				return new Row(original.CardId, original.Step, original.ThumbnailSmallAssetPath,
							   original.ThumbnailSmallBackgroundAssetPath, original.CardAssetPath,
							   original.BackgroundAssetsPath, original.CardSmallAssetPath,
							   original.CardSmallBackgroundAssetPath, original.IdolAssetPath,
							   original.OffsetXToFixRate, original.OffsetYToFixRate, original.ScaleToFixRate,
							   original.DegreeToFixRate);
			}

			public static Row CreateData(string[] cardParam, string[] trimParam)
			{
				// Master columns 0 to 8 give id, step and the asset paths; trim columns 2 to 5
				// give the four rates. A non-numeric id or rate makes int.Parse throw.
				return new Row(int.Parse(cardParam[0]), cardParam[1], cardParam[2], cardParam[3], cardParam[4],
							   cardParam[5], cardParam[6], cardParam[7], cardParam[8], int.Parse(trimParam[2]),
							   int.Parse(trimParam[3]), int.Parse(trimParam[4]), int.Parse(trimParam[5]));
			}

			public string ToMasterdata()
			{
				return $"{CardId}\t{Step}\t{OffsetXToFixRate}\t{OffsetYToFixRate}\t{ScaleToFixRate}\t{DegreeToFixRate}\n";
			}

			/// <summary>
			/// Compares the key only; the rate values are ignored.
			/// </summary>
			public bool EqualRow(Row row)
			{
				return (CardId == row.CardId && Step == row.Step);
			}

			/// <summary>
			/// True only when the key matches and at least one of the four rates differs, for
			/// example the same card and step with OffsetX 500 against 0.
			/// </summary>
			public bool EditRow(Row row)
			{
				return (CardId == row.CardId && Step == row.Step && (OffsetXToFixRate != row.OffsetXToFixRate ||
																	 OffsetYToFixRate != row.OffsetYToFixRate ||
																	 ScaleToFixRate != row.ScaleToFixRate ||
																	 DegreeToFixRate != row.DegreeToFixRate));
			}
		}
	}
}
