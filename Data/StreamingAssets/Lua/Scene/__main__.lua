-- The script every map runs after its own.
print("Scene script: a map was entered.")
