/// <summary>
/// Three mode labels, numbered 0 to 2 like the three members of MultiPositionType.
/// </summary>
public enum MultiPositionTypeLabel {
	Simple_Mode, 		
	Large_Mode,			
	MultiPosition_Mode	
};
