/// <summary>
/// Right and Left are 0 and 1, so a volleyball seat index casts to the side it faces.
/// </summary>
public enum Direction { Right, Left, Neutral }

/// <summary>
/// A tap rolls 0..3, so Rotate720 is never rolled.
/// </summary>
public enum BonusAction { None, Rotate180, Rotate360, RotateNegative360, Rotate720 }

public enum AnimalBedState { Empty, Equipping, Equipping_Load, Equipped, Removing, Removed }

public enum AnimalState { Walking, InBed, InToy, MidAir, Dizzy, Dragging, WaitingForFood }

public enum InteractionTypes { None, StrongSwipe }

public enum JumpState { Grounded, InAir }

/// <summary>
/// Removed is also the state of a toy that has never been used: it is free.
/// </summary>
public enum ToyState { Removed, Equipping, Equipped, Removing }

public enum EquipType { Normal, Force }

public enum LerpState { Neutral, Lerp, Delay, CustomScale, RandomScale, ScaleToCurve, LoopToCurve }

public enum LerpPositionState { Neutral, Delay, Random }

public enum DetectionType { Enter, Exit, Stay }

public enum ButtonState { Neutral, Clicked }

/// <summary>
/// The animation played is the member's name with its first letter lowercased.
/// </summary>
public enum Animations { Neutral, Idle, Lay, EyesClose, InTheAir, Slide, Squat, SwingDirectional, TongueOut, TongueEyes, TreadmillRun, ClickEmotions }

public enum Sounds
{
    AnimalSleeping, AnimalYaaYY, BallHit, ButtonClick, ButtonExit, EarnCoin, NotEnough, PickUpPaperTrash, PickUpWetTrash,
    SkateboardRide, SlideDown, TrampolineHit, TreadmillBreakdown, TreadmillPreLoop, TreadmillRun, TreadmillTurnOn
}

/// <summary>
/// One member per curve that AnimationCurvesPrefab ships.
/// </summary>
public enum AnimationCurves { EaseInOut, PopIn, Pulse }
