// Stand-in for Google Play Games' saved games (a cloud save service): the signed-in local player's
// saved games are kept in a file beside PlayerPrefs, so they last from one run to the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }
	public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged, UseManual, UseLastKnownGood, UseMostRecentlySaved }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
		bool IsOpen { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		public class Builder
		{
			/// <summary>
			/// The description is dropped here, whereas Play Games stores it with the save.
			/// </summary>
			public Builder WithUpdatedDescription(string description) { return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, GooglePlayGames.BasicApi.DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
	}

	internal class LocalSavedGames : ISavedGameClient
	{
		class Metadata : ISavedGameMetadata
		{
			public string Filename { get; set; }
			public bool IsOpen { get; set; }
		}

		readonly Func<bool> signedIn;
		internal LocalSavedGames(Func<bool> signedIn) { this.signedIn = signedIn; }

		static string StorePath { get { return PlayerPrefs.FilePath + ".savedgames"; } }

		static Dictionary<string, string> Load()
		{
			return File.Exists(StorePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(StorePath)) : new Dictionary<string, string>();
		}

		/// <summary>
		/// The data source and conflict strategy are ignored and the callback runs before this
		/// returns, whereas Play Games answers later, after reaching its servers.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, GooglePlayGames.BasicApi.DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			if (!signedIn()) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
			if (string.IsNullOrEmpty(filename)) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
			completedCallback(SavedGameRequestStatus.Success, new Metadata { Filename = filename, IsOpen = true });
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			if (!signedIn()) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
			if (metadata == null || !metadata.IsOpen) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
			completedCallback(SavedGameRequestStatus.Success, Load().TryGetValue(metadata.Filename, out string data) ? Convert.FromBase64String(data) : new byte[0]);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			if (!signedIn()) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
			if (metadata == null || !metadata.IsOpen || updatedBinaryData == null) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
			Dictionary<string, string> store = Load();
			store[metadata.Filename] = Convert.ToBase64String(updatedBinaryData);
			File.WriteAllText(StorePath, JsonSerializer.Serialize(store));
			completedCallback(SavedGameRequestStatus.Success, new Metadata { Filename = metadata.Filename, IsOpen = false });
		}
	}
}
