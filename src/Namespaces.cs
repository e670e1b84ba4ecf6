// Namespaces that the game's files name only in `using` lines: none of their types is used,
// so they are declared here, empty, for those lines to compile.

namespace TorvilorBase { }								// TallenorSceneManagerBase, GameSceneDataManager, GameTransitionDataManager
namespace TallenorMainDeclaration { }					// GameFeedGiftEffect, GameFeedPopEffect
namespace TallenorPlay.AudioSystem { }					// GameUnlockItemController (TallenorPlay), GameSceneContentInteractionPlayAudio
namespace GongJu { }									// TorvilorInfoDialog
namespace ZenmeNia { }									// GameMapSceneManager
namespace RenreRia.SceneResource { }					// GameMapSceneManager
namespace RenreRia.AdResouce { }						// GameMapSceneManager
namespace RenreRia.TimerService { }						// GameMapSceneManager
namespace RenreRia.CoinCore { }							// GameRetaus
namespace RenreRia.CommonUI { }							// GameFeedSceneManagerBase
namespace RenreRia.GlobalCommon.DataProcCore { }		// GameRetaus
namespace RenreRia.GlobalCommon.TouchControl { }		// GameUIPopupPhotoContent
