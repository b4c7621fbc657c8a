public delegate void DragToBottomHandler();
