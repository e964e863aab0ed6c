SELECT MaxDocLength FROM CXDBDocSettings;
