var widget;
