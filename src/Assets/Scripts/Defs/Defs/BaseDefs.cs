/*
 * Base component for def loaders that saves, per CSV path, a hash of the file's raw text, so a
 * loader can tell whether any of its source tables changed. Init must run first: it builds the
 * save key from the id and loads the saved root. Parse and ParseKeyValues wrap the caller's row
 * callback so that each row first passes through OnParseFile, which records the file's hash;
 * wasModified turns true when a stored hash differs. LateUpdate hands the root its key every
 * frame, and Flush writes the root out as a string.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseDefs : MonoBehaviour
{
	[System.Serializable]
	public class RootSave : SavePropRoot
	{
		[System.Serializable]
		public class CSVSave : SavePropStruct
		{
			public CSVSave()
			{
			}
			public CSVSave(RootSave root) : base(root)
			{
			}
			public StringSaveProp path;
			public IntSaveProp hash;
		}

		/// <summary>
		/// One entry per CSV path, found by a linear search in OnParseFile.
		/// </summary>
		public List<CSVSave> csvs = new List<CSVSave>();
	}

	public string id
	{
		get; private set;
	}
	public bool wasModified
	{
		get; private set;
	}
	private const string kRootSave = "{0}_base_defs";
	private RootSave root;
	private string prefsSaveKey;
	private HashSet<CSVParser.CSVFile> existingCSVs = new HashSet<CSVParser.CSVFile>();

	public void Init(string id)
	{
		this.id = id;
		this.wasModified = false;
		this.prefsSaveKey = string.Format(kRootSave, id);

		var raw = SaveState.GetString(this.prefsSaveKey, string.Empty);
		this.root = SavePropRoot.CreateFromJson<RootSave>(raw);
	}
	private void LateUpdate()
	{
		this.root.Update(this.prefsSaveKey);
	}
	public void Flush()
	{
		// Rebuilds the same key that Init stored in prefsSaveKey.
		SaveState.Save(string.Format(kRootSave, this.id), this.root.ToString());
	}

	public bool Parse(string path, CSVParser.OnParseRow onParseRow)
	{
		return CSVParser.ParseFromResources(path, (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			// Hashing happens inside the row callback, so a file that yields no rows is never
			// recorded or compared.
			this.OnParseRow(path, file, row);
			if (onParseRow != null)
			{
				onParseRow(file, row);
			}
		});
	}
	public Dictionary<string, string> ParseKeyValues(string path, CSVParser.OnParseRow onParseRow = null)
	{
		return CSVParser.ParseKeyValuesFromResources(path, (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
		{
			this.OnParseRow(path, file, row);
			if (onParseRow != null)
			{
				onParseRow(file, row);
			}
		});
	}
	private void OnParseRow(string path, CSVParser.CSVFile file, CSVParser.CSVRow row)
	{
		this.OnParseFile(path, file);
	}
	private void OnParseFile(string path, CSVParser.CSVFile file)
	{
		// Called for every row but acts once per file object, tracked in existingCSVs.
		if (this.existingCSVs.Contains(file))
		{
			return;
		}
		this.existingCSVs.Add(file);

		// Animator.StringToHash turns the whole file text into an int, so any edit shows up as a
		// different hash.
		var hash = Animator.StringToHash(file.rawString);
		RootSave.CSVSave csvSave = null;
		var found = false;

		// search for an existing save
		foreach (var s in root.csvs)
		{
			if (s.path.value == path)
			{
				csvSave = s;
				found = true;
				break;
			}
		}

		// didn't find an existing save, create a new one
		if (csvSave == null)
		{
			csvSave = new RootSave.CSVSave(this.root);
			this.root.csvs.Add(csvSave);
		}

		// check if the csv has been modified
		if (csvSave.hash.value != hash)
		{
			this.wasModified = true;
			// The modified message is logged only for a path that already had a saved entry.
			if (found)
			{
				Debug.Log(string.Format("csv '{0}' has been modified", path));
			}
		}
		// update the save
		csvSave.path.value = path;
		csvSave.hash.value = hash;
	}
}
