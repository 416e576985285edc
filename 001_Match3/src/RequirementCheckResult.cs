/*
 * Outcomes of requirement checks; Ok is 1, so a zero value matches none of them, and the failure
 * results count up from 2 to 16.
 */
using Match3;

public enum RequirementCheckResult
{
	Ok = 1,

	NotEnoughItems, // используется при проверках достаточности барьеров. Требуется барьер. Его нет.

	LastVisitTimeIsBiggerCurrentTime,

	OldVersionIsHigherNewVersion,

	NotEnoughLivesForStartMatch3,

	NewTimestampIsOlderThanOldTimestamp,

	InAppProductDoesntExist,

	GdprAccepted,

	OfferIsNotActive,

	TOIsNotJoined,

	TOFinishRewardAlreadyTaken,

	TOLeaderBoardIdAlreadySet,

	TONotEnoughtScoreForJoin,

	TOIsAlreadyJoined,

	OfferPackDoesntExist,

	EntryIsActiveInManifest
}
