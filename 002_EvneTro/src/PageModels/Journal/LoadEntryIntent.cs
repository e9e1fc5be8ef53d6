/*
 * Declares a positional record that carries one journal entry's MongoDB ObjectId.
 */
using EvneTro.Messages;
using EvneTro.Models.Journal;
using EvneTro.Services;
using MongoDB.Bson;
using Nalu;

#nullable enable
namespace EvneTro.PageModels.Journal;

/// <summary>
/// Record equality compares JournalEntryId, so intents with equal ids are equal.
/// </summary>
public record LoadEntryIntent(ObjectId JournalEntryId) { }
